using ProtoBuf;
 
namespace PelriVio
{
    /// <summary>
    /// AddPlayer game action
    /// </summary>
    [ProtoContract]
    public class AddMainPlayer : AddPlayer
    {

        /// <summary>
        /// Parameterless constructor, kept alongside the ProtoContract attribute.
        /// </summary>
        public AddMainPlayer ()
        {
            
        }

        

        /// <summary>
        /// apply add player
        /// </summary>
        public override void Apply(ref GameSession session)
        {
            // Adds no behaviour of its own; applying a main player is exactly applying an
            // AddPlayer.
            base.Apply(ref session);
        }
    }
}
