namespace LorleMex
{
    //! Base of the profile actions (V0_*): the Wizard creates them by class name from the action stream,
    //! then Initialize, Validate and Apply them in order; a new action is Serialized before it is Applied.
    public abstract class ActionV0
    {
        public int ActionId;
        public int ActionVersion;
        public string ActionPayload;
        public double ActionStamp;     // OLE Automation date (UTC)
        public string Error;           // why Validate failed

        /// <summary>
        /// Return false and set Error to reject the action. Some Apply methods do not check again;
        /// V0_AchievementCompleted, for one, reads the achievement without a null test.
        /// </summary>
        public abstract bool Validate(ProfileV0 profile);

        public abstract void Apply(ref ProfileV0 profile);

        public abstract void Initialize(ActionStream.Action ac);

        public abstract void Serialize(ActionStream acs, ref ProfileV0 profile);

        public abstract string Dump();
    }
}
