// The checkpoint put on the track by name ("Checkpoint").
public class Checkpoint : BaseCheckpoint
{
}
