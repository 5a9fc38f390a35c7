/*
 * Keeps one player profile as an append-only log of serialized actions in a stream, either in
 * memory or in a file, and rebuilds the live ProfileV0 by replaying that log. Replay resolves each
 * entry's class name by reflection to an ActionV0 in the LorleMex namespace, then runs Initialize,
 * Validate and Apply in that order. Most public game operations build one V0_ action and pass it
 * through DefaultActionV0, which validates, appends and applies it. ApplyDiff merges action lists
 * exchanged with a server, GetDiff turns the log after a revision back into cached JSON, and
 * Statment and Details replay into scratch profiles for reporting. The stream ms_, the profile,
 * its LastRevision and FirstTimeExecution fields, and the diff cache are shared by nearly every
 * method, so changes to one method's handling of them affect the others.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System;
using UnityEngine;
namespace LorleMex
{ using Action = System.Action;
    /// <summary>
    /// The profile is derived state: what survives a reload is only what was written to ms_, so a
    /// change applied directly to the profile without serializing an action is lost on the next
    /// replay of the stream.
    /// </summary>
    public class Wizard
    {
        /// <summary>
        /// Raised during replay or injection when an entry's class name cannot be turned into an
        /// ActionV0 or the action fails Validate; the replay callers catch it and turn it into
        /// Valid = false, a null result, a false return, or a truncated log.
        /// </summary>
        public class InvalidException : Exception
        {
            public InvalidException(string message) : base(message) { }
        }

        /// <summary>
        /// Carries a revision number next to the message, readable through Revision by whoever
        /// catches it.
        /// </summary>
        public class WrongRevision : Exception
        {
            private int revision;
            public WrongRevision(int revision, string message) : base(message)
            {
                this.revision = revision;
            }
            public int Revision { get { return revision; } }
        }
        /// <summary>
        /// Thrown by InitFromDiff when the profile rebuilt from a diff carries a different name
        /// than expected; Name holds the name found in the log and the message holds the expected
        /// one.
        /// </summary>
        public class WrongName : Exception
        {
            private string name;
            public WrongName(string name, string message) : base(message)
            {
                this.name = name;
            }
            public string Name { get { return name; } }
        }
        /// <summary>
        /// Wire shape of a sync payload, matching the JSON that GetDiff writes: the profile name,
        /// the actions that follow the base revision, and that base revision itself.
        /// </summary>
        public class Diff
        {
            /// <summary>
            /// Ordered as they were read from the log or received; ApplyDiff and InitFromDiff push
            /// them onto the stream in array order.
            /// </summary>
            public Action[] actions;
            public string name;
            public int revision;
            /// <summary>
            /// One log entry: id is its position in the stream, type is the action class name
            /// without namespace, data is its serialized payload, version is the action's own
            /// revision, and stamp is an OLE Automation date made with DateTime.ToOADate.
            /// </summary>
            public class Action
            {
                public int id;
                public string type;
                public string data;
                public int version;
                public double stamp;
            }
        }
        public int Vesrion { get { return version; } }
        /// <summary>
        /// Reads the profile field directly, so unlike Profile it does not trigger the league
        /// reset.
        /// </summary>
        public ProfileV0.Market MarketPlace { get { return profile.MarketPlace; } }
        public ProfileV0 Profile
        {
            // Each read recomputes the league drop time from LastAttackAt through GameRules and,
            // if that time already lies before UtcNow, sets League to 0 on the live profile, so
            // reading this property can change state. For example a last attack whose computed
            // drop time is an hour ago makes every later read return League 0.
            get
            {
                DateTime leagueDropTime = GameRules.LeagueDropTimeForAttackTime(profile.LastAttackAt.ToOADate());
                if (leagueDropTime < DateTime.UtcNow)
                {
                    profile.League = 0;
                }
                return profile;
            }
            // Replacing the profile is allowed only while WizardManager.SimulatorWizard is true;
            // otherwise the call logs an error and the current profile stays.
            set
            {
                if (WizardManager.SimulatorWizard)
                {
                    profile = value;
                }
                else
                {
                    UnityEngine.Debug.LogError("profile is read only property!!!.");
                }
            }
        }

        /// <summary>
        /// Default upper revision passed to replays that are meant to cover the whole log.
        /// </summary>
        private const int MAXREVISION = 2000000000;

        #region fields
        /// <summary>
        /// Static, so it is shared by every Wizard instance rather than held per profile.
        /// </summary>
        public static string MarketRootPath;
        public static int MarketID = 0;
        /// <summary>
        /// Set to true at the start of InitFromDB and InitFromDiff and back to false only when
        /// InitFromDB's replay throws, so a false value means the loaded profile is a partial
        /// replay.
        /// </summary>
        public bool Valid = false;
        /// <summary>
        /// While true, DefaultActionV0 and DefaultActionV0_NoSave refuse every action and set
        /// LastError to "Profile is locked".
        /// </summary>
        public bool Locked = false;
        /// <summary>
        /// Holds the text of the most recent failure from Inject, DefaultActionV0 or ApplyDiff;
        /// ApplyDiff clears it to null on entry.
        /// </summary>
        public string LastError;
        /// <summary>
        /// Set by LastDiff to the LastRevision at the moment local changes were handed out;
        /// ApplyDiff treats local actions with a higher ID as created after that point and
        /// re-appends them behind the server's actions. A value of -1 or 0 switches that
        /// reconciliation off.
        /// </summary>
        public int LastDiffRevisionLock = -1;
        // parameters
        private int version = 0;
        /// <summary>
        /// Backing store for the action log; every ActionStream in this class wraps this object,
        /// CleanupDatabase and ResizeDatabase swap it for a new stream, and Release sets it to
        /// null.
        /// </summary>
        private Stream ms_;
        /// <summary>
        /// Created lazily by QueueTaskItem, so a Wizard that never queues work starts no thread.
        /// </summary>
        private WorkingThread thread_;
        private ProfileV0 profile = new ProfileV0();
        #endregion

        /// <summary>
        /// Static event receiving a profile name and a message; replay, injection and diff failures
        /// raise it, as does the static LogError helper.
        /// </summary>
        public static event Action<string, string> OnError;
        /// <summary>
        /// Raised near the end of ApplyDiff on both the client and server paths, but not when the
        /// diff has no actions and ApplyDiff returns early.
        /// </summary>
        public event Action OnApplyDiff;

        /// <summary>
        /// Starts from an empty in-memory log: CleanupDatabase closes the fresh stream and replaces
        /// it with another empty one, then InitFromDB replays nothing. Unless the empty profile
        /// already has the given name, InitFromDB calls ZeroDB, which writes the initial
        /// V0_Initialize entry and also clears PlayerPrefs except InstanceID.
        /// </summary>
        public Wizard(string name)
        {
            try
            {
                ms_ = new MemoryStream();
                CleanupDatabase();
                InitFromDB(name, MAXREVISION);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Copies the given bytes into a memory stream and replays them; the version argument is
        /// passed to InitFromDB as its revision parameter.
        /// </summary>
        public Wizard(string name, byte[] data, int version = MAXREVISION)
        {
            try
            {
                ms_ = new MemoryStream();
                ms_.Write(data, 0, data.Length);
                InitFromDB(name, version);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Rebuilds the log from a diff alone through InitFromDiff, which falls back to ZeroDB with
        /// this name if the diff cannot be replayed.
        /// </summary>
        public Wizard(string name, Diff diff)
        {
            try
            {
                ms_ = new MemoryStream();
                InitFromDiff(name, diff);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Set only by the path constructor; when non-null, Flash and ResizeDatabase write to this
        /// file and CleanupDatabase deletes and reopens it.
        /// </summary>
        private string path_ = null;

        /// <summary>
        /// Opens or creates the profile file at path and replays it; with a non-null name, a
        /// profile whose replayed name differs is reset to that name by InitFromDB.
        /// </summary>
        public Wizard(string name, string path, bool inmem = false)
        {
            try
            {
                path_ = path;
                inmem = false;
                if (inmem)
                {
                    ms_ = new MemoryStream();
                    byte[] b = File.ReadAllBytes(path);
                    ms_.Write(b, 0, b.Length);
                }
                else
                {
                    // OpenOrCreate with read/write access means a missing file becomes an empty
                    // log, which replays to a default profile.
                    ms_ = new FileStream(path_, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                }
                InitFromDB(name);
            }
            catch (Exception ex)
            {
                // A null name comes from LoadIfExistOrCreate loading an existing file, and the
                // exception is rethrown so that caller can delete the file and retry. With a name,
                // the error is logged, the database is wiped and a fresh profile is built under
                // that name.
                if (name == null) { throw ex; }
                
                Debug.LogException(ex);
                CleanupDatabase();
                InitFromDB(name, MAXREVISION);
            }
        }

        /// <summary>
        /// Loads an existing profile file or creates one. An existing file is opened with a null
        /// name, so no name check or reset happens; if that throws, the file is deleted and a new
        /// profile named nameIfNew is created at the same path. Replay errors inside InitFromDB are
        /// caught there, so a corrupt log reaches the caller as an instance with Valid false rather
        /// than through this catch.
        /// </summary>
        public static Wizard LoadIfExistOrCreate(string path, bool inmem, string nameIfNew)
        {
            if (!File.Exists(path))
            {
                return new Wizard(nameIfNew, path, inmem);
            }
            try
            {
                return new Wizard(null, path, inmem);
            }
            catch (Exception)
            {
                Debug.LogError("LoadIfExist!");
                File.Delete(path);
                return new Wizard(nameIfNew, path, inmem);
            }
        }

        /// <summary>
        /// Flushes and closes the stream when the instance is collected, through the same Release
        /// used explicitly.
        /// </summary>
        ~Wizard()
        {
            Release();
        }

        /// <summary>
        /// Returns the whole log as bytes: a memory stream is copied with ToArray, a file stream is
        /// read from position 0 to its length, and any other stream type yields null. Reading the
        /// file stream moves its Position to the end of what was read.
        /// </summary>
        public byte[] MS
        {
            get
            {
                if (ms_ is MemoryStream)
                {
                    MemoryStream ms = ms_ as MemoryStream;
                    return ms.ToArray();
                }
                if (ms_ is FileStream)
                {
                    FileStream ms = ms_ as FileStream;
                    byte[] buf = new byte[ms.Length];
                    ms.Position = 0;
                    ms.Read(buf, 0, (int)ms.Length);
                    return buf;
                }
                return null;
            }

        }

        /// <summary>
        /// Writes the in-memory log to path_, replacing any existing file; it acts only when a path
        /// is known and the stream is a MemoryStream, because a FileStream already writes to its
        /// file. Errors are logged and not thrown.
        /// </summary>
        public void Flash()
        {
            if (path_ != null && ms_ is MemoryStream)
            {
                try
                {
                    if (File.Exists(path_)) { File.Delete(path_); }
                    MemoryStream ms = ms_ as MemoryStream;
                    File.WriteAllBytes(path_, ms.ToArray());                    
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Wipes the log and rebuilds under the given name; through InitFromDB's name check this
        /// normally ends in ZeroDB, which writes the initial action and clears PlayerPrefs except
        /// InstanceID.
        /// </summary>
        public void Cleanup(string name)
        {
            CleanupDatabase();
            InitFromDB(name, MAXREVISION);
        }
        /// <summary>
        /// Closes the current stream and replaces it with an empty stream of the same kind; the
        /// type checks look at the closed object, so a memory-backed instance stays in memory and a
        /// file-backed one gets its file deleted and recreated.
        /// </summary>
        private void CleanupDatabase()
        {
            ms_.Close();
            // After this assignment the object is a MemoryStream, so the file branch below is
            // skipped; the two checks are mutually exclusive only because of this order.
            if (ms_ is MemoryStream) { ms_ = new MemoryStream(); }
            if (ms_ is FileStream)
            {
                try
                {
                    if (File.Exists(path_)) { File.Delete(path_); }
                    ms_ = new FileStream(path_, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }
        /// <summary>
        /// Keeps the first size bytes of the log and rebuilds the backing store with exactly those
        /// bytes. Bytes are read from position 0 into a buffer, the stream is closed, a new file or
        /// memory stream is created, and the buffer is written back. For example a 100-byte log
        /// resized to 60 keeps bytes 0 to 59; resized to 120, the last 20 bytes written are zeros
        /// because the buffer starts zeroed and the read returns only 100.
        /// </summary>
        private void ResizeDatabase(int size)
        {
            byte[] buffer = new byte[size];
            ms_.Position = 0;
            ms_.Read(buffer, 0, size);
            ms_.Close();
            if (path_ != null)
            {
                try
                {
					if (File.Exists(path_)) 
					{ 
						File.Delete(path_); 
					}
                    ms_ = new FileStream(path_, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);                    
                }
            }
            else
            {
                ms_ = new MemoryStream();
            }
            ms_.Write(buffer, 0, size);
        }


        private static readonly string[] UserTypes = { "FreeLoaders", "Minnows", "Dolphins", "Whales" };

        /// <summary>
        /// Discards the current profile, sets Valid, and replays every entry in the stream from the
        /// start into a new ProfileV0, then checks the name. Any exception during replay is logged,
        /// reported through OnError and leaves Valid false with the profile as built up to the
        /// failing action; nothing is rethrown.
        /// </summary>
        private void InitFromDB(string name, int revision = MAXREVISION)
        {
			// Measures replay time for the log line written after the catch, which runs on success
			// and failure alike.
			System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
			stopwatch.Start();

            Valid = true;
            profile = new ProfileV0();
            try
            {
                using (ActionStream actions = new ActionStream(ms_))
                {
                    int lastId = 0;
                    ActionStream.Action action = null;
                    // The previous entry's ID is the cursor for the next call, starting from 0,
                    // and the loop ends when Next returns null.
                    do
                    {
                        action = actions.Next(lastId);
                        if (action != null)
                        {
                            lastId = action.ID;
                            ActionV0 act = null;
                            // The stored class name must name a public ActionV0 subclass with a
                            // parameterless constructor in this assembly's LorleMex namespace; an
                            // unknown or non-ActionV0 name yields null and aborts the whole
                            // replay.
                            act = this.GetType().Assembly.CreateInstance("LorleMex." + action.Class) as ActionV0;
                            if (act == null) {
                                throw new InvalidException("Can't find action type: " + action.Class); 
                            }
                            // ID, version, payload and stamp are copied from the stored entry
                            // before Initialize, Validate and Apply run, so these steps see the
                            // entry's recorded values rather than defaults.
                            act.ActionId = lastId;
                            act.ActionVersion = action.Revision;
                            act.ActionPayload = action.Payload;
                            act.ActionStamp = action.Stamp;
                            act.Initialize(action);
                            // Validate checks against the profile as built so far, so an entry
                            // valid only after earlier entries depends on replay order; one
                            // invalid entry stops the replay and the remaining entries are not
                            // applied.
                            if (!act.Validate(profile))
                            {
                                throw new InvalidException("action " + lastId + " is not valid : type is " + act.GetType() + " Error is : " + act.Error + " dump : " + act.Dump());
                            }
                            act.Apply(ref profile);
                            // LastRevision follows the ID of the last applied entry; GetDiff later
                            // checks that it matches the last ID in the stream.
                            profile.LastRevision = lastId;
                        }
                        
                    } while (action != null);
                }

                // A null name skips the check. A different stored name discards the replayed
                // profile and ZeroDB resets stream and profile to a new one under the expected
                // name.
                if (name != null && name != profile.Name)
                {
                    Debug.Log("Profile has unxpected name: " + profile.Name + " but expected: " + name);
                    this.profile = new ProfileV0();
                    this.ZeroDB(name);
                }
            }
            catch (Exception ex)
            {
                // Replay failure is logged and reported rather than thrown, so the constructors
                // complete and callers must inspect Valid.
                Debug.LogException(ex);
                if (OnError != null) { OnError(name, "Fatal: Can't load " + name + " profile due " + ex.Message + ex.StackTrace); }
                this.Valid = false;
            }

			stopwatch.Stop();
			Debug.Log("InitFromDB duration: " + stopwatch.ElapsedMilliseconds);

        }

		/// <summary>
		/// Replays the log into a separate profile up to and including the given revision, leaving
		/// this.profile untouched, and returns null if any entry fails. For example with stored IDs
		/// 1 to 8 and revision 5, entries 1 to 5 are applied, entry 6 is read and the loop breaks.
		/// </summary>
		public ProfileV0 GetProfileAt(int revision)
		{
			ProfileV0 tempProfile = new ProfileV0();
			try
			{
				using (ActionStream actions = new ActionStream(ms_))
				{
					int lastId = 0;
					ActionStream.Action action = null;
					do
					{
						action = actions.Next(lastId);
						if (action != null)
						{
							lastId = action.ID;
							// lastId is updated before this check, but the loop ends right after,
							// so tempProfile.LastRevision stays at the last applied ID.
							if (action.ID > revision) { break; }
							ActionV0 act = null;
							act = this.GetType().Assembly.CreateInstance("LorleMex." + action.Class) as ActionV0;
							if (act == null) { throw new InvalidException("Can't find action type: " + action.Class); }
							act.ActionId = lastId;
							act.ActionVersion = action.Revision;
							act.ActionPayload = action.Payload;
							act.ActionStamp = action.Stamp;
							act.Initialize(action);
							if (!act.Validate(tempProfile))
							{
								throw new InvalidException("action is not valide : type is " + act.GetType() + " Error is : " + act.Error + " dump : " + act.Dump());
							}
							act.Apply(ref tempProfile);
							tempProfile.LastRevision = lastId;
						}
					} while (action != null);
				}
			}
			catch
			{
				return null;
			}

			return tempProfile;
		}

        /// <summary>
        /// Appends a raw action given by class name, version and payload, stamped with the current
        /// UTC time, then validates and applies it. The entry is written first so Initialize
        /// receives the stored form with its assigned ID; on rejection RemoveFromAndAfter deletes
        /// it again. The out parameters return the new ID and stamp on success and stay 0 on
        /// failure.
        /// </summary>
        public bool Inject(string actionType, int actionVersion, string actionPayload, out int actionId, out double actionStamp)
        {
            actionId = 0;
            actionStamp = 0;

            // Saved so every exit path can put FirstTimeExecution back to what it was before the
            // call.
            bool wasFirstTime = profile.FirstTimeExecution;

            try
            {
                using (ActionStream actions = new ActionStream(ms_))
                {
                    // Push returns the stored entry, including the ID the stream assigned to it.
                    ActionStream.Action action = actions.Push(actionVersion, actionType, actionPayload, DateTime.UtcNow.ToOADate());
                    
                    ActionV0 act = this.GetType().Assembly.CreateInstance("LorleMex." + action.Class) as ActionV0;
                    if (act == null) 
                    {
						// Removes the just-pushed entry and anything after it, so an unknown class
						// name leaves no trace in the log.
						actions.RemoveFromAndAfter(action.ID);
						throw new InvalidException("Can't find action type: " + action.Class); 
					}

                    act.Initialize(action);
					
					// Validate and Apply run with FirstTimeExecution false, unlike
					// DefaultActionV0, which runs them with it true.
					profile.FirstTimeExecution = false;

                    if (!act.Validate(profile))
                    {
						actions.RemoveFromAndAfter(action.ID);
						profile.FirstTimeExecution = wasFirstTime;
						throw new InvalidException("action is not valide : type is " + act.GetType() + " Error is : " + act.Error + " dump : " + act.Dump());
                    }
					
					act.Apply(ref profile);
					
					profile.FirstTimeExecution = wasFirstTime;
					
					// The profile's revision moves to the pushed entry's ID, keeping it equal to
					// the last stored ID that GetDiff checks.
					profile.LastRevision = action.ID;

                    actionId = action.ID;
                    actionStamp = action.Stamp;

                    return true;
                }
            }
            catch (Exception ex)
            {
                // Restores the flag, records the action type, payload and exception text in
                // LastError, and reports it through OnError under the profile's name.
                profile.FirstTimeExecution = wasFirstTime;
                LastError = "Fatal: Can't inject " + actionType + " payload: " + actionPayload + " profile due " + ex.Message + ex.StackTrace;
                if (OnError != null) { OnError(profile.Name, LastError); }
                return false;
            }
        }

        /// <summary>
        /// Common path for nearly every game operation. It refuses while Locked; otherwise it
        /// stamps the action with UtcNow, validates it with FirstTimeExecution forced true, then
        /// serializes it into the stream, applies it and advances LastRevision by one. The flag is
        /// restored before returning. On refusal LastError takes the action's own Error text and
        /// nothing is written.
        /// </summary>
        public bool DefaultActionV0(ActionV0 act)
        {
            if (Locked)
            {
                LastError = "Profile is locked";
                return false;
            }

            using (ActionStream actions = new ActionStream(ms_))
            {
				bool tempFET = profile.FirstTimeExecution;
				profile.FirstTimeExecution = true;
				
                act.ActionStamp = DateTime.UtcNow.ToOADate();

                if (act.Validate(profile))
                {
                    // Serialize runs before Apply, so the stored entry is written before the
                    // profile changes.
                    act.Serialize(actions, ref profile);
                    act.Apply(ref profile);
                    // Assumes Serialize appended exactly one entry with the next ID; GetDiff logs
                    // an error when LastRevision and the last stored ID drift apart.
                    profile.LastRevision++;
					
					profile.FirstTimeExecution = tempFET;
                    return true;
                }	
				else
				{
					profile.FirstTimeExecution = tempFET;
				}
            }

            LastError = act.Error;
            return false;
        }
		
        /// <summary>
        /// Validates and applies without writing to the stream, stamping the action, touching
        /// FirstTimeExecution or advancing LastRevision, so the change lasts only until the profile
        /// is next rebuilt from the log.
        /// </summary>
        public bool DefaultActionV0_NoSave(ActionV0 act)
        {
            if (Locked)
            {
                LastError = "Profile is locked";
                return false;
            }

            if (act.Validate(profile))
            {
                act.Apply(ref profile);
                return true;
            }

            LastError = act.Error;
            return false;
        }

        /// <summary>
        /// Each one-line wrapper below fills one action's fields and returns DefaultActionV0's
        /// result; false means the profile is locked or the action refused itself, with the reason
        /// in LastError.
        /// </summary>
        public bool SetTrophy(double trophy) { V0_SetTrophy act = new V0_SetTrophy() { Trophy = trophy }; return this.DefaultActionV0(act); }
        public bool SetMoney(double money) { V0_SetMoney act = new V0_SetMoney() { Money = money }; return DefaultActionV0(act); }
        public bool SetGems(int gems) { V0_SetGems act = new V0_SetGems() { Gems = gems }; return DefaultActionV0(act); }
        public bool SetXP(double xp) { V0_SetXP act = new V0_SetXP() { XP = xp }; return DefaultActionV0(act); }
        public bool SetFuel(double fuel) { V0_SetFuel act = new V0_SetFuel() { Fuel = fuel }; return this.DefaultActionV0(act); }
        public bool SellItem(string key, DateTime sellTime) { var act = new V0_SellItem() { Key = key, Time = sellTime }; return DefaultActionV0(act); }
        public bool CollectReward(string key, DateTime expiryDate) { var act = new V0_CollectReward() { Key = key, ExpiryDate = expiryDate }; return DefaultActionV0(act); }
        public bool ChangeNickName(string name) { var act = new V0_ChangeNickName() { Nickname = name }; return DefaultActionV0(act); }
        public bool SetPhotoPath(string PhotoPath) { var act = new V0_ChangePhotoPath() { PhotoPath = PhotoPath }; return DefaultActionV0(act); }
        public bool SetCountry(string Country) { var act = new V0_ChangeCountry() { Country = Country }; return DefaultActionV0(act); }
        public bool SetGender(string Gender) { var act = new V0_ChangeGender() { Gender = Gender }; return DefaultActionV0(act); }
        /// <summary>
        /// Returns false without writing anything and without setting LastError when the key is
        /// unknown or the target count is already reached; for example Count 3 with CountToDo 3
        /// returns false before any action is built.
        /// </summary>
        public bool AchievementCompleted(string aKey, double count)
        {
            Achievement ach = profile.GetAchievement(aKey);
            if (ach == null) return false;
            if (ach.Count >= ach.CountToDo) return false;

            V0_AchievementCompleted act = new V0_AchievementCompleted();
            act.key = aKey;
            act.count = count;

            return this.DefaultActionV0(act);
        }
        /// <summary>
        /// Claiming requires a known, unclaimed achievement whose count has reached its target;
        /// Count 2 with CountToDo 3 returns false here without touching LastError.
        /// </summary>
        public bool ClaimAchievement(string aKey)
        {
            Achievement ach = profile.GetAchievement(aKey);
            if (ach == null) return false;
            if (ach.Claimed) return false;
            if (ach.Count < ach.CountToDo) return false;

            V0_ClaimAchievement act = new V0_ClaimAchievement();
            act.key = aKey;

            return this.DefaultActionV0(act);
        }
        public bool SellGems(int Gems) { 
            // The money credited is fixed at 100 per gem in this call, so selling 5 gems records
            // Money 500.0.
            var act = new V0_Gems2Money() { Gems = Gems, Money = Gems * 100d }; return this.DefaultActionV0(act); }

        public bool AddOnlineAttackResult(GameSessionSnapshot session, int matchId, DateTime date)
        {
            V0_OnlineAttackResult act = new V0_OnlineAttackResult() { Session = session, MatchId = matchId, Time = date };
            return DefaultActionV0(act);
        }
        public bool AddOnlineDefenceResult(GameSessionSnapshot session, int matchId, DateTime time)
        {
            V0_OnlineDefenceResult act = new V0_OnlineDefenceResult() { Session = session, MatchId = matchId, Time = time };
            return DefaultActionV0(act);
        }
        public bool FindMatchFee(int matchID)
        {
            V0_FindMatchFee act = new V0_FindMatchFee() { MatchID = matchID };
            return DefaultActionV0(act);
        }
        public bool RevengeFee(int matchID, int forMatchID)
        {
            V0_RevengeFee act = new V0_RevengeFee() { MatchID = matchID, ForMatchID = forMatchID };
            return DefaultActionV0(act);
        }
        public bool BuyNumberPlate(string number, double money, int gems)
        {
            V0_BuyNumberPlate act = new V0_BuyNumberPlate() { Number = number, Money = money, Gems = gems };
            return DefaultActionV0(act);
        }
        public bool SellNumberPlate(string number, double price)
        {
            V0_SellNumberPlate act = new V0_SellNumberPlate() { Number = number, Price = price };
            return DefaultActionV0(act);
        }
        /// <summary>
        /// Writes a V0_SetRevision marker whose Revision is the stream's LastID plus one; for
        /// example with LastID 41 the marker records 42. It skips the Locked check and Validate and
        /// always returns true. The server path of ApplyDiff looks for such a marker at the
        /// client's claimed revision.
        /// </summary>
        public bool MarkRevision()
        {
            using (ActionStream actions = new ActionStream(ms_))
            {
                V0_SetRevision act = new V0_SetRevision() { Revision = actions.LastID + 1 };
                act.Serialize(actions, ref profile);
                act.Apply(ref profile);
                // Advanced by hand because this path does not go through DefaultActionV0.
                profile.LastRevision++;
            }
            return true;
        }
        public bool SetMarket(int id)
        {
            V0_SetMarket act = new V0_SetMarket() { MarketID = id };
            return DefaultActionV0(act);
        }
        public bool SetSettings(ProfileV0.SettingValuesV0 settings, int version)
        {
            V0_SetSettings act = new V0_SetSettings() { Settings = settings, SettingVersion = version };
            return DefaultActionV0(act);
        }
        public bool SetLeague(int id)
        {
            V0_SetLeague act = new V0_SetLeague() { League = id };
            return DefaultActionV0(act);
        }

        private void ViewBattleLogs()
        {
        }

        private bool ChangeFindMatchRules(FindMatchRules rule)
        {
            V0_ChangeFindMatchRules act = new V0_ChangeFindMatchRules();
            act.Rule = rule;

            return this.DefaultActionV0(act);
        }
        /// <summary>
        /// Records the game the player starts from the area, garage and game sheet indices. Calls
        /// with saveToActions false are refused with an error log. LocalCurrentGame and
        /// ReplaySession are changed directly before the action is validated, so they stay changed
        /// even when DefaultActionV0 then refuses. Out-of-range indices throw from the list
        /// lookups.
        /// </summary>
        public bool SetCurrentGame(int[] playingCars, int[] playingDrivers, int area, int garage, int game, bool saveToActions, DateTime createdAt)
        {
            if (!saveToActions)
            {
                Debug.LogError("Stop using this!! ");
                return false;
            }
            // Reading through Profile runs the league check in its getter; the stored game is a
            // copy, so later edits to LocalCurrentGame do not reach the sheet entry.
            Profile.LocalCurrentGame = Profile.Areas[area].Garages[garage].Games[game].CreateCopy();
            profile.ReplaySession = null;

            // Fuel consumption is taken from the sheet entry at call time and stored in the action
            // with FromSheet set, so the replayed action uses the recorded value.
            double fuelConsumption = Profile.Areas[area].Garages[garage].Games[game].FuelConsumption;
            var act = new V0_SetCurrentGame()
            {
                PlayingCars = playingCars,
                PlayingDrivers = playingDrivers,
                Area = area,
                Garage = garage,
                Game = game,
                FromSheet = true,
                FuelConsumption = fuelConsumption,
				CreatedAt = createdAt
            };

            return this.DefaultActionV0(act);
        }


        /// <summary>
        /// Variant for a game property that is not addressed by sheet indices: the property object
        /// itself becomes LocalCurrentGame, and its Snapshot is what the action stores.
        /// </summary>
        public bool SetCurrentGame(int[] playingCars, int[] playingDrivers, GamePropertyV0 gameProperty, bool saveToActions, DateTime createdAt)
        {
            if (!saveToActions)
            {
                Debug.LogError("Stop using this!! ");
                return false;
            }
            Profile.LocalCurrentGame = gameProperty;
            profile.ReplaySession = null;

            double fuelConsumption = gameProperty.FuelConsumption;
            var act = new V0_SetCurrentGame()
            {
                SavedToAction = saveToActions,
                PlayingCars = playingCars,
                PlayingDrivers = playingDrivers,
                Property = gameProperty.Snapshot,
                FuelConsumption = fuelConsumption,
				CreatedAt = createdAt
            };

            return this.DefaultActionV0(act);
        }
        public bool BuyHood(int hoodIndex, string transactionID, string transactionRcpt)
        {
            var act = new V0_BuyHood() { Hood = hoodIndex, TransactionIdentifier = transactionID, TransactionReceipt = transactionRcpt }; return this.DefaultActionV0(act);
        }

        public bool SetLanguage(string language) { var act = new V0_ChangeLanguage() { Language = language }; return DefaultActionV0(act); }
        /// <summary>
        /// News viewing is recorded with an empty Date string.
        /// </summary>
        public bool ViewNews() { var act = new V0_ViewNews() { Date = string.Empty }; return this.DefaultActionV0(act); }
        /// <summary>
        /// The controller setters below change profile fields directly, write no action and always
        /// return true, so their values are not part of the log. The left and right variants differ
        /// only in ControlFlip and leave ControlType unchanged.
        /// </summary>
        public bool LeftHandController()
        {
            Profile.AutoAccelerate = false;
            Profile.ControlFlip = false;
            return true;
        }

        public bool RightHandController()
        {
            Profile.AutoAccelerate = false;
            Profile.ControlFlip = true;
            return true;
        }
        public bool SteeringController()
        {
            // Each of these four sets a fixed ControlType string and clears ControlFlip and
            // AutoAccelerate.
            Profile.ControlType = "Steering";
            Profile.AutoAccelerate = false;
            Profile.ControlFlip = false;
            return true;
        }

        public bool TiltController()
        {
            Profile.ControlType = "Accelerometer";
            Profile.AutoAccelerate = false;
            Profile.ControlFlip = false;
            return true;
        }

        public bool SplitScreenController()
        {
            Profile.ControlType = "Joypad";
            Profile.AutoAccelerate = false;
            Profile.ControlFlip = false;
            return true;
        }

        public bool JoistickController()
        {
            Profile.ControlType = "Joystick";
            Profile.AutoAccelerate = false;
            Profile.ControlFlip = false;
            return true;
        }

        /// <summary>
        /// Returns false without writing an action when carIndex is past the end of the car list,
        /// the slot is null, or the driver is already on that car; for example assigning driver 4
        /// to a car whose DriverIndex is already 4 returns false and leaves LastError unchanged.
        /// </summary>
        public bool AssignDriverToCar(int driverIndex, int carIndex)
        {
            if (Profile.Garage.Cars.Count <= carIndex) return false;
            var car = Profile.Garage.Cars[carIndex];
            if (car == null || car.DriverIndex == driverIndex) return false;

            var act = new V0_AssignDriverToCar() { DriverIndex = driverIndex, CarIndex = carIndex }; return this.DefaultActionV0(act);
        }

        public bool StartUpgradeDriverLevel(int driverIndex, int deductMoney, DateTime date)
        {
            V0_StartUpgradeDriverLevel act = new V0_StartUpgradeDriverLevel()
            {
                DriverIndex = driverIndex,
                DeductMoney = deductMoney,
                Date = date
            };

            return this.DefaultActionV0(act);
        }
        public bool UpgradeDriverLevel(int driverIndex, int deductMoney)
        {
            V0_UpgradeDriverLevel act = new V0_UpgradeDriverLevel()
            {
                DriverIndex = driverIndex,
                DeductMoney = deductMoney
            };

            return this.DefaultActionV0(act);
        }

        public bool DegradeDriverLevel(int driverIndex, int deductMoney)
        {
            V0_DegradeDriverLevel act = new V0_DegradeDriverLevel()
            {
                DriverIndex = driverIndex,
                DeductMoney = deductMoney
            };

            return this.DefaultActionV0(act);
        }

        public bool FinishTuning(int carIndex, DateTime date)
        {
            V0_FinishTuning act = new V0_FinishTuning()
            {
                CarIndex = carIndex,
                UpgradedAt = date
            };

            return this.DefaultActionV0(act);
        }

        public bool StartTunning(int carIndex, CarTuningsData carTune, DateTime date, int deductMoney)
        {
            V0_StartTuning act = new V0_StartTuning()
            {
                CarIndex = carIndex,
                CarTune = carTune,
                UpgradedAt = date,
                DeductMoney = deductMoney,
            };

            return this.DefaultActionV0(act);
        }

        /// <summary>
        /// The enum value is stored as its int, so the numbers of AdImpressionTypes are what ends
        /// up in the log.
        /// </summary>
        public bool AdImpression(V0_AdImpression.AdImpressionTypes type)
        {
            V0_AdImpression act = new V0_AdImpression()
            {
                AdType = (int)type
            };

            return this.DefaultActionV0(act);
        }

        /// <summary>
        /// Defers the work to a coroutine on Manager.Instance; when no live Manager exists the call
        /// does nothing, and the caller never learns whether an appointment was added.
        /// </summary>
        public void AddAppointment(ProfileV0.AppointmentsType type, DateTime createdAt, List<string> data)
        {
            if (Manager.Instance)
            {
                Manager.Instance.StartCoroutine(_AddAppointment(type, createdAt, data));
            }
        }

        /// <summary>
        /// Waits until the end of the frame, then refuses to add the appointment if an existing one
        /// of the same type lies inside that type's grace period. For example with a grace period
        /// of 3 days, an existing appointment created 2 days before createdAt gives elapsed 2 &lt;
        /// 3 and the coroutine stops; at 3 days or more it goes on and records the action.
        /// </summary>
        public System.Collections.IEnumerator _AddAppointment(ProfileV0.AppointmentsType type, DateTime createdAt, List<string> data)
        {
            yield return new WaitForEndOfFrame();
            foreach (ProfileV0.Appointment appointment in this.Profile.CurrentAppointments)
            {
                if (type == appointment.Type)
                {
                    TimeSpan elapsed = createdAt - appointment.CreatedAt;
                    // The calendar event is looked up by the type's enum name; a type missing from
                    // AllCalendarEvents throws inside the coroutine.
                    ProfileV0.CalendarEvent calendarEvent = Profile.AllCalendarEvents[appointment.Type.ToString()];
                    if (elapsed.TotalDays < calendarEvent.GracePeriod)
                    {
                        yield break;
                    }
                }
            }
            V0_AddApointment act = new V0_AddApointment()
            {
                Type = type,
                CreatedAt = createdAt,
                Data = data
            };
            // The result is discarded, so a refusal shows only in LastError.
            this.DefaultActionV0(act);
        }

        public bool UpdateAppointment(ProfileV0.AppointmentsType type, bool denied, bool played)
        {
            V0_UpdateAppointment act = new V0_UpdateAppointment()
            {
                Type = type,
                Denied = denied,
                Played = played
            };

            return this.DefaultActionV0(act);
        }
        /// <summary>
        /// Convenience overloads: no receipt means an empty string, and no time means the current
        /// UTC time.
        /// </summary>
        public bool BuyItem(ProfileV0.Market.Item item, bool buyFromGold) { return BuyItem(item, buyFromGold, string.Empty); }
        public bool BuyItem(ProfileV0.Market.Item item, bool buyFromGold, string reciept) { return BuyItem(item, buyFromGold, reciept, DateTime.UtcNow); }
        public bool BuyItem(ProfileV0.Market.Item item, bool buyFromGold, string reciept,DateTime buyTime)
        {
            var act = CreateBuyItem(this.Profile, item, buyFromGold, reciept, buyTime);
            // A null action means the item is missing or not sellable; this returns false without
            // setting LastError.
            if (act == null) { return false; }


            var ret = this.DefaultActionV0(act);
            return ret;
        }
        /// <summary>
        /// Builds the purchase action without applying it, returning null when the item is null or
        /// not sellable to the given profile. The price is the discounted one when the item is the
        /// profile's current market deal or belongs to the Bundle category, and the list price
        /// otherwise. For example Price 100 with DiscountedPrice 80 gives 80 for the current deal
        /// and 100 for any other non-bundle item.
        /// </summary>
        public static V0_BuyItem CreateBuyItem(ProfileV0 profile, ProfileV0.Market.Item item, bool buyFromGold,string reciept,DateTime buyTime)
        {
            if (item == null || !item.Sellable(profile)) { return null; }

            double price = item.Price;
            if ((!string.IsNullOrEmpty(profile.CurrentMarketDealKey) && item.Key == profile.CurrentMarketDealKey) || item.Category == ProfileV0.Market.Category.Bundle)
            {
                price = item.DiscountedPrice;
            }
            return new V0_BuyItem()
            {
                Key = item.Key,
                BuyTime = buyTime,
                BuyFromGold = buyFromGold,
                Category = item.Category,
                Gold = item.Gold,
                IsFeatured =item.IsFeatured,
                Price = price,
                TransactionReceipt = reciept
            };
        }
        public bool BuyNitro(int amount, DateTime date, int deductGold)
        {
            V0_BuyNitro act = new V0_BuyNitro() { Amount = amount, DeductMoney = deductGold };
            return this.DefaultActionV0(act);
        }
        public bool BuySpecialFuel(int amount, DateTime date, int deductGold)
        {
            V0_BuySpecialFuel act = new V0_BuySpecialFuel()
            {
                Amount = amount,
                DeductMoney = deductGold,
                Date = date
            };
            return this.DefaultActionV0(act);
        }
        /// <summary>
        /// Part changes with a date store it as UpgradedAt in the action; colour, neon,
        /// performance, smoke and tire colour changes take no date.
        /// </summary>
        public bool ChangeCarBrake(int carIndex, int brakeIndex, DateTime date)
        {
            V0_ChangeCarBrake act = new V0_ChangeCarBrake() { CarIndex = carIndex, BrakeIndex = brakeIndex , UpgradedAt = date};
            return this.DefaultActionV0(act);
        }
        public bool ChangeCarColor(int carIndex, int colorIndex)
        {
            V0_ChangeCarColor act = new V0_ChangeCarColor() { CarIndex = carIndex, ColorIndex = colorIndex };
            return this.DefaultActionV0(act);
        }
        public bool ChangeCarEngine(int carIndex, int engineIndex, DateTime date)
        {
            V0_ChangeCarEngine act = new V0_ChangeCarEngine() { CarIndex = carIndex, EngineIndex = engineIndex , UpgradedAt =date};
            return this.DefaultActionV0(act);
        }
        public bool ChangeCarExhaust(int carIndex, int exhaustIndex, DateTime date)
        {
            V0_ChangeCarExhaust act = new V0_ChangeCarExhaust() { CarIndex = carIndex, ExhaustIndex = exhaustIndex ,
            UpgradedAt = date
            };
            return this.DefaultActionV0(act);
        }
        public bool ChangeCarNeonColor(int carIndex, int colorIndex)
        {
            V0_ChangeCarNeonColor act = new V0_ChangeCarNeonColor() { CarIndex = carIndex, ColorIndex = colorIndex };
            return this.DefaultActionV0(act);
        }
        public bool ChangeCarNos(int carIndex, int nosIndex, DateTime date)
        {
            V0_ChangeCarNos act = new V0_ChangeCarNos() { CarIndex = carIndex, NosIndex = nosIndex ,UpgradedAt= date};
            return this.DefaultActionV0(act);
        }
        public bool ChangeCarPerformance(int carIndex, int performanceIndex)
        {
            V0_ChangeCarPerformance act = new V0_ChangeCarPerformance() { CarIndex = carIndex, PerformanceIndex = performanceIndex };
            return this.DefaultActionV0(act);
        }
        public bool ChangeCarSmoke(int carIndex, int smokeIndex)
        {
            V0_ChangeCarSmoke act = new V0_ChangeCarSmoke() { CarIndex = carIndex, SmokeIndex = smokeIndex };
            return this.DefaultActionV0(act);
        }
        public bool ChangeCarTireColor(int carIndex, int colorIndex)
        {
            V0_ChangeCarTireColor act = new V0_ChangeCarTireColor() { CarIndex = carIndex, ColorIndex = colorIndex };
            return this.DefaultActionV0(act);
        }
        public bool ChangeCarTransmission(int carIndex, int TransmissionIndex, DateTime date)
        {
            V0_ChangeCarTransmission act = new V0_ChangeCarTransmission() { CarIndex = carIndex, TransmissionIndex = TransmissionIndex , UpgradedAt =date};
            return this.DefaultActionV0(act);
        }
        public bool ChangeCarWheel(int carIndex, int wheelIndex, DateTime date)
        {
            V0_ChangeCarWheel act = new V0_ChangeCarWheel() { CarIndex = carIndex, WheelIndex = wheelIndex , UpgradedAt =date};
            return this.DefaultActionV0(act);
        }
        public bool AddCareerResult(CareerGameSessionSnapshotV0 session)
        {
            V0_CareerResult act = new V0_CareerResult() { Session = session };
            return DefaultActionV0(act);
        }
        public bool AddEventResult(GameSessionSnapshot session, DateTime time)
        {
            V0_EventResult act = new V0_EventResult() { Session = session, Time = time };
            return DefaultActionV0(act);
        }
        public bool AddDeathMatchResult(float result)
        {
            V0_DeathMatchResult act = new V0_DeathMatchResult() { Result = result };
            return DefaultActionV0(act);
        }
        /// <summary>
        /// Copies every result figure into one V0_DailyMatchResult; paidForSaveMe is stored as
        /// TotalSaveMePaid.
        /// </summary>
        public bool AddDailyMatchResult(
            int area, 
            int garage, 
            int game, 
            float winPercentage, 
            int gainedXP, 
            int gainedCash, 
            int gainedGold, 
            int gainedTrophy, 
            Achievement[] achieved, 
            float usedSpecialFuel, 
            float usedNitro, 
            int boughtNitro, 
            int paidForSaveMe, 
            DateTime time)
        {
            V0_DailyMatchResult act = new V0_DailyMatchResult()
            {
                Area = area,
                Garage = garage,
                Game = game,
                WinPercentage = winPercentage,
                GainedCash = gainedCash,
                GainedGold = gainedGold,
                GainedTrophy = gainedTrophy,
                GainedXP = gainedXP,
                Achieved = achieved,
                UsedSpecialFuel = usedSpecialFuel,
                UsedNitro = usedNitro,
                BoughtNitro = boughtNitro,
                TotalSaveMePaid = paidForSaveMe,
                Time = time
            };

            return DefaultActionV0(act);
        }

        /// <summary>
        /// The feed type is stored as its int value, like the ad impression type above.
        /// </summary>
        public bool FacebookFeed(V0_FacebookFeed.FacebookFeedTypes type)
        {
            V0_FacebookFeed act = new V0_FacebookFeed()
            {
                FeedType = (int)type
            };

            return this.DefaultActionV0(act);
        }
        public enum FBFeedType
        {
            DefeatedGarageBoss,
            DefeatedHoodBoss,
            EarnedBadge,
            VIPNumberPlate,
            SponsorEvent,
            MysteryEvent,
            PremiumCar,
            PoliceCar
        }

		/// <summary>
		/// The description defaults to a fixed label that the action stores with the amount.
		/// </summary>
		public bool HealFuel(int amount, DateTime date, int deductGold, string desc = "Heal Fuel Amount  : ")
        {	
			V0_HealFuel act = new V0_HealFuel()
			{
				Amount = amount,
				DeductMoney = deductGold,
				Date = date,
                Description = desc
			};
			return this.DefaultActionV0(act);
        }
        /// <summary>
        /// Resets the given profile, which need not be this instance's, by applying V0_Initialize
        /// with default fields and then selling every car and driver by key. The sell actions are
        /// applied directly: no Validate, nothing written to the stream and no change to
        /// LastRevision here.
        /// </summary>
        public void Clear(ref ProfileV0 profile)
        {
            V0_Initialize i = new V0_Initialize();
            i.Apply(ref profile);

			// Iterates over an array copy, so selling can change the garage lists without
			// disturbing the loop.
			CarV0[] carsToRemove = profile.Garage.Cars.ToArray ();
			foreach (var item in carsToRemove) 
			{
				V0_SellItem act = new V0_SellItem ();
				act.Key = item.Key;

				act.Apply (ref profile);

			}
			
			DriverItemV0[] driversToRemove = profile.Garage.Drivers.ToArray ();
			foreach (var item in driversToRemove) 
			{
				V0_SellItem act = new V0_SellItem ();
				act.Key = item.key;
				
				act.Apply (ref profile);
				
			}
        }

        /// <summary>
        /// Servicing can record two log entries: when money covers the service cost, a
        /// V0_ChangeMoney with the negative cost and reason "Service" is written first, and then
        /// the service action itself. For example cost 500 and money 1200 records -500 and then the
        /// service. When money is below the cost, no deduction is written and the service action is
        /// still attempted. The money action's result is not checked.
        /// </summary>
        public bool PerformCarService(int carIndex, int serviceIndex, DateTime date)
        {
            var car = Profile.Garage.Cars[carIndex];
            V0_PerformService act = new V0_PerformService();
            act.CarIndex = carIndex;
            act.ServiceIndex = serviceIndex;       
            act.ServicedAt = date;
			ServiceItem service = car.ServiceItems[act.ServiceIndex];
			if(service.serviceCost <= this.Profile.Money)
			{
				DefaultActionV0(new V0_ChangeMoney { Money = -service.serviceCost, Reason = "Service" });
			}
            return DefaultActionV0(act);
        }

        /// <summary>
        /// Records the same service action as PerformCarService without any money deduction.
        /// </summary>
        public bool PerformCarRepair(int carIndex, int serviceIndex)
        {
            var car = Profile.Garage.Cars[carIndex];
            V0_PerformService act = new V0_PerformService();
            act.CarIndex = carIndex;
            act.ServiceIndex = serviceIndex;
            ServiceItem service = car.ServiceItems[act.ServiceIndex];
            return DefaultActionV0(act);
        }

        public bool RewardNitro(int amount)
        {
            V0_RewardNitro act = new V0_RewardNitro()
            {
                Amount = amount
            };
            return this.DefaultActionV0(act);
        }

        public bool SetConfigValues(ProfileV0.ConfigValues configValues)
        {
            V0_SetConfigValues act = new V0_SetConfigValues()
            {
                ConfigValues = configValues
            };
            return this.DefaultActionV0(act);
        }

        public bool SocialReward(V0_SocialReward.SocialRewardTypes type, DateTime time)
        {
            V0_SocialReward act = new V0_SocialReward()
            {
                RewardType = (int)type,
                RewardTime = time
            };
            return DefaultActionV0(act);
        }

        /// <summary>
        /// Lets other code report through OnError without holding a Wizard instance.
        /// </summary>
        public static void LogError(string profile, string messsage)
        {
            if (OnError != null) { OnError(profile, messsage); }
        }

        /// <summary>
        /// Values 0 to 20 are fixed and -1 marks an invalid request. Because the alias names share
        /// values, a switch can carry only one label per value, and ToString on such a value may
        /// return any of its names.
        /// </summary>
        public enum RequestType
        {
			Ivalid = -1,	
            Invite = 0,
            NotifyFriends = 1,
            ChallengeFriend = 2,
			GiftFuel = 3,
			GiftNos = 4,
			RequestFuel = 5,
			RequestNos = 6,
            InviteToClan = 7,
            BattleLog = 8,
            OfferClanGift = 9,
            OfferPrivateGift = 10,
			OfferClanRent = 11,
			OfferPrivateRent = 12,
            RequestClanGift = 13,
            RequestPrivateGift = 14,
			RequestClanRent = 15,
			RequestPrivateRent = 16,
            OfferGlobalGift = 17,
			OfferGlobalRent = 18,
			RequestGlobalGift = 19,
			RequestGlobalRent = 20,
			// the same values under other names
			Need_Fuel = GiftFuel, Need_Nos = GiftNos, RequestNitro = RequestNos,
			ClanGiftRequest = RequestClanGift, PrivateGiftRequest = RequestPrivateGift,
			ClanRentRequest = RequestClanRent, PrivateRentRequest = RequestPrivateRent,
			Gift_Clan = RequestClanGift, Gift_Me = RequestPrivateGift, Gift_Friends = RequestGlobalGift,
			Rent_Clan = RequestClanRent, Rent_Me = RequestPrivateRent, Rent_Friends = RequestGlobalRent,
			Offer_Gift_Clan = OfferClanGift, Offer_Gift_Me = OfferPrivateGift, Offer_Gift_Friends = OfferGlobalGift,
			Offer_Rent_Clan = OfferClanRent, Offer_Rent_Me = OfferPrivateRent, Offer_Rent_Friends = OfferGlobalRent,
        }
        /// <summary>
        /// Submited through Canceled are 0 to 3, with -1 for an invalid state.
        /// </summary>
        public enum RequestState
        {
			Invalid = -1,
			
			Submited = 0,
            Accepted = 1,
            Rejected = 2,
            Canceled = 3,
        }
        public struct ClanRecord
        {
            public int ID;
            public string Name;
            public string Symbol;
            public int TotalTrophies;
            public int MaxMembers;
            public int MemberCount;
			public int Rank;
			public int RankDif;
        }
        public struct OfferRecord
        {
            public string ProductID;
            public string ImageUrl;
        }

        /// <summary>
        /// Client-side apply, discarding the reload flag.
        /// </summary>
        public string ApplyDiff(Diff diff) { return ApplyDiff(diff, true); }

        public string ApplyDiff(Diff diff, bool client)        
        {
            bool reload = false;
            return ApplyDiff(diff, client, out reload);
        }

		/// <summary>
		/// Cache of the last GetDiff result: the from revision it was built for, the profile's
		/// LastRevision at that time, and the JSON text.
		/// </summary>
		int diffCacheFrom = -1;
		int diffCacheTo = -1;
		string diffCache = null;

        /// <summary>
        /// Merges a received action list into the log and returns the JSON diff from the server
        /// revision captured on entry. An empty action list only returns a diff from diff.revision,
        /// without applying or raising events. With client true the actions come from the server
        /// and are reconciled with local ones; with client false this instance acts as the server
        /// and checks the sender's revision before appending. The reload flag tells the caller that
        /// the sender must resync.
        /// </summary>
        public string ApplyDiff(Diff diff, bool client, out bool reload)
        {
            int id = 0;
            int revision = 0;
            reload = false;
            LastError = null;
            // Captured before anything changes, so the returned diff starts from the server
            // revision as it was on entry even if applied actions move it.
            int serverRevision = Profile.ServerRevision;
            
            if (diff.actions.Length == 0)
            {
                return this.GetDiff(Profile.Name, diff.revision);
            }
            if (client)
            {
				System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
				stopwatch.Start();
                // Base revision 0 means a full profile: InitFromDiff wipes the local log and
                // replays the diff, and if that fails ZeroDB resets the profile and clears
                // PlayerPrefs except InstanceID.
                if (diff.revision == 0) { InitFromDiff(diff.name, diff); }              
                else
                {
                    bool mergeActions = false;
					List<ActionStream.Action> tailActions = new List<ActionStream.Action>();
					// When the local revision already equals the diff's base, the received actions
					// follow directly and no reconciliation is needed.
					if(profile.LastRevision != diff.revision)
					{
						using (ActionStream actions = new ActionStream(ms_))
						{																																						
							// Without a lock id stays 0 and becomes 1 below, while mergeActions
							// stays false, so nothing is removed and the received actions are
							// appended after the local ones.
							revision = diff.revision - 1;
							// Walks local entries after diff.revision. Entries above the lock were
							// created after the last LastDiff and are queued for re-append;
							// entries at or below it are matched one by one against the head of
							// the diff, each match dropping that diff action and advancing
							// diff.revision and id. The first mismatch switches to merging.
							// Example: lock 10, diff.revision 7, local IDs 8 to 12, diff ids 8 to
							// 11; local 8, 9 and 10 match and are dropped, 11 and 12 go to
							// tailActions.
							if(LastDiffRevisionLock > 0)
							{
								id = diff.revision;
								revision = diff.revision;
								ActionStream.Action actionlow;
								while ((actionlow = actions.Next(revision)) != null)
								{
									revision = actionlow.ID;
									if (actionlow.ID > LastDiffRevisionLock)
									{
										tailActions.Add (actionlow);
										mergeActions = true;
									} 								
									else if(diff.actions.Length>0 && !mergeActions)
									{
										Diff.Action da = diff.actions[0];
										if(actionlow.EqualsToDiffAction(da))
										{
											Diff.Action[] list = new Diff.Action[diff.actions.Length-1];
											
											System.Array.Copy(diff.actions,1,list,0,list.Length);
											diff.actions = list;
											
											diff.revision = da.id;
											id = da.id;
										}
										else
										{
											mergeActions = true;
										}
										
									}								
								}
							}
							// Turns the last matched ID into the first ID to drop; in the example
							// above id goes from 10 to 11, so the removal deletes local 11 and 12,
							// whose copies sit in tailActions.
							id++;
							if(mergeActions) 
							{
								actions.RemoveFromAndAfter(id); // we remove dupplicated one (because the action shifted to bottom uppon insert)
							}
							
						}
					}
                    // Received actions are appended first and the saved local ones after them,
                    // keeping their version, class, payload and stamp, so local changes made after
                    // the lock end up behind the server's actions with new IDs.
                    using (ActionStream actions = new ActionStream(ms_))
                    {
                        foreach (var item in diff.actions)
                        {
                            actions.Push(item.version, item.type, item.data, item.stamp);
                        }

						foreach(var item in tailActions)
						{
							Debug.Log("Apply tailed action:" + item.ID + "," + item.Class + "," + item.Payload);
							actions.Push(item.Revision, item.Class, item.Payload, item.Stamp);
						}
                    }

                    try
                    {
                        using (ActionStream actions = new ActionStream(ms_))
                        {
                            // When merging, the cursor restarts at 0; otherwise replay starts
                            // after diff.revision, which the matching loop may have advanced past
                            // actions already present locally.
                            revision = mergeActions ? 0 : diff.revision;
                            ActionStream.Action action;
                            while ((action = actions.Next(revision)) != null)
                            {								
                                revision = action.ID;
								
                                // FirstTimeExecution is true only for entries beyond the diff's
                                // base revision, so Validate and Apply can tell new actions from
                                // ones already covered by that base.
                                profile.FirstTimeExecution = revision > diff.revision;
                                var cls = action.Class;
                                try
                                {
                                    ActionV0 act = this.GetType().Assembly.CreateInstance("LorleMex." + cls) as ActionV0;
                                    if (act == null) {
                                    	// The flag is cleared before throwing so the failure path
                                    	// does not leave it set for later code.
                                    	profile.FirstTimeExecution = false;
                                    	throw new InvalidException("Can't find action type: " + cls);
                                    }
                                    act.ActionId = revision;
                                    act.ActionVersion = action.Revision;
                                    act.ActionPayload = action.Payload;
                                    act.ActionStamp = action.Stamp;
                                    act.Initialize(action);
                                    if (!act.Validate(profile))
                                    {
                                    	profile.FirstTimeExecution = false;
                                    	throw new InvalidException("action is not valid; type is " + act.GetType() + " Error is : " + act.Error + " dump : " +act.Dump());
                                    }
                                    act.Apply(ref profile);
                                }
                                catch (Exception iex)
                                {
                                    LastError = iex.Message + iex.StackTrace;
                                    if (OnError != null) { OnError(Profile.Name, "Error:" + LastError); }
                                    Debug.LogException(iex);
                                    actions.RemoveFromAndAfter(revision);
                                    break;
                                }

                                profile.LastRevision = revision;
                            }
                        }
                    }
                    catch (Exception iex)
                    {
                        LastError = iex.Message + iex.StackTrace;
                        if (OnError != null) { OnError(Profile.Name, "Fatal Error:" + LastError); }
                        Debug.LogException(iex);
                    }
					stopwatch.Stop();
					Debug.Log("ApplyDif duration: " + stopwatch.ElapsedMilliseconds);
                }
            }
            else
            {
                // A sender claiming a revision ahead of the server must reload, and receives the
                // full log from revision 0.
                if (serverRevision < diff.revision)
                {
                    reload = true;
                    LastError = "Due difference in versions, your " + diff.revision + " agains " + serverRevision + " on server.";
                    if (OnError != null) { OnError(Profile.Name, "Error: " + LastError); }
                    return this.GetDiff(Profile.Name, 0);
                }
                // A sender behind the server must reload. If the entry with ID equal to the
                // sender's revision is a V0_SetRevision marker, the returned diff starts there;
                // otherwise it starts from 0. For example a sender at 40 against a server at 45
                // gets entries after 40 when entry 40 is a marker, and the whole log otherwise.
                if (serverRevision != diff.revision)
                {
                    reload = true;
                    LastError = "Due difference in versions, your " + diff.revision + " agains " + serverRevision + " on server.";
                    if (OnError != null) { OnError(Profile.Name, "Error: " + LastError); }
                    int correctRevision = 0;
                    using (ActionStream actions = new ActionStream(ms_))
                    {
                        revision = diff.revision - 1;
                        ActionStream.Action action = null;
                        if ((action = actions.Next(revision)) != null)
                        {
                            revision = action.ID;
                            if (action.ID == diff.revision && action.Class == "V0_SetRevision")
                            {
                                correctRevision = action.ID;
                            }
                        }
                    }
                    return this.GetDiff(Profile.Name, correctRevision);
                }

                // Revisions agree: every received action is appended, then entries after the
                // current LastRevision, which are exactly the new ones, are replayed with
                // FirstTimeExecution true.
                try
                {
                    using (ActionStream actions = new ActionStream(ms_))
                    {
                        foreach (var item in diff.actions)
                        {
                            actions.Push(item.version, item.type, item.data, item.stamp);
                        }

                        revision = profile.LastRevision;
                        ActionStream.Action action;
                        while ((action = actions.Next(revision)) != null)
                        {
                            revision = action.ID;
                            try
                            {
                                profile.FirstTimeExecution = true;
                                var cls = action.Class;
                                ActionV0 act = this.GetType().Assembly.CreateInstance("LorleMex." + cls) as ActionV0;
                                if (act == null) {
                                	profile.FirstTimeExecution = false;
                                	throw new InvalidException("Can't find action type: " + cls);
                                }
                                act.ActionId = revision;
                                act.ActionVersion = action.Revision;
                                act.ActionPayload = action.Payload;
                                act.ActionStamp = action.Stamp;
                                act.Initialize(action);
                                if (!act.Validate(profile))
                                {
                                	profile.FirstTimeExecution = false;
                                	throw new InvalidException("action is not valide : type is " + act.GetType() + " Error is : " + act.Error + " dump : " + act.Dump());
                                }
                                act.Apply(ref profile);
                            }
                            catch (Exception iex)
                            {
                                LastError = iex.Message + iex.StackTrace;
                                if (OnError != null) { OnError(Profile.Name, "Error: " + LastError); }
                                reload = true;
                                Debug.LogException(iex);
                                actions.RemoveFromAndAfter(revision);
                                break;
                            }

                            profile.LastRevision = revision;
                        }
                    }
                }
                catch (Exception iex)
                {
                    reload = true;
                    LastError = iex.Message + iex.StackTrace;
                    if (OnError != null) { OnError(Profile.Name, "Fatal Error: " + LastError); }
                    Debug.LogException(iex);
                }


                // After applying, the server appends a V0_SetRevision marker one past
                // LastRevision, even when an entry failed above; this is the marker the revision
                // check looks for in later syncs.
                using (ActionStream actions = new ActionStream(ms_))
                {
                    var act = new V0_SetRevision() { Revision = profile.LastRevision + 1 };
                    act.Serialize(actions, ref profile);
                    act.Apply(ref profile);
                    profile.LastRevision++;
                }
            }

            // Runs on both the client and server paths after applying; the flag is cleared last so
            // no later action sees it set.
            if (OnApplyDiff != null) { OnApplyDiff(); }
            profile.FirstTimeExecution = false;
            return this.GetDiff(Profile.Name, serverRevision);
        }
        /// <summary>
        /// Replaces the whole log with the diff's actions and replays them. The stream is wiped
        /// first. A base revision of 2 means the diff starts after the two bootstrap entries, so a
        /// V0_Initialize with the diff's name and nickname "Player" and a V0_SetRevision 2 are
        /// prepended, stamped with the first real action's stamp, and the base becomes 0. That case
        /// needs at least one action, because diff.actions[2] is read. Any failure, including a
        /// name mismatch, ends in ZeroDB with the expected name.
        /// </summary>
        private void InitFromDiff(string name, Diff diff)
        {
            Valid = true;
            CleanupDatabase();
            if (diff.revision == 2)
            {
                diff.revision = 0;
                Diff.Action[] x = new Diff.Action[diff.actions.Length + 2];
                // Real actions are shifted two slots right, leaving indexes 0 and 1 for the
                // bootstrap entries filled in below.
                System.Array.Copy(diff.actions, 0, x, 2, diff.actions.Length);
                diff.actions = x;

                diff.actions[0] = new Diff.Action() {
                    id = 1,
                    stamp = diff.actions[2].stamp,
                    type = "V0_Initialize",
                    version = 1,
                    data = "{\"Name\":\"" + diff.name + "\", \"Nickname\":\"Player\"}"
                };
                diff.actions[1] = new Diff.Action() {
                    id = 2,
                    type = "V0_SetRevision",
                    stamp = diff.actions[2].stamp,
                    version = 1,
                    data = "{\"Revision\":2}"
                };
            }

            try
            {
                // All entries are pushed before any replay, so a failure during replay still
                // leaves them in the stream until ZeroDB wipes it.
                using (ActionStream actions = new ActionStream(ms_))
                {
                    foreach (var item in diff.actions)
                    {
                        actions.Push(item.version, item.type, item.data, item.stamp);
                    }
                }

                using (ActionStream actions = new ActionStream(ms_))
                {
                    int revision = 0;
                    ActionStream.Action action;
                    while ((action = actions.Next(revision)) != null)
                    {
                        revision = action.ID;
                        var cls = action.Class;
                        ActionV0 act = this.GetType().Assembly.CreateInstance("LorleMex." + cls) as ActionV0;
                        if (act == null) { throw new InvalidException("Can't find action type: " + cls); }
                        act.ActionId = revision;
                        act.ActionVersion = action.Revision;
                        act.ActionPayload = action.Payload;
                        act.ActionStamp = action.Stamp;
                        // Each entry is validated and applied as a first-time execution, and the
                        // flag is cleared after each Apply.
                        profile.FirstTimeExecution = true;
                        act.Initialize(action);
                        if (!act.Validate(profile))
                        {
                            throw new InvalidException("action is not valide : type is " + act.GetType() + " Error is : " + act.Error + " dump : " + act.Dump());
                        }
                        act.Apply(ref profile);
                        profile.FirstTimeExecution = false;
                        profile.LastRevision = revision;
                    }
                    // Checked only after every entry has applied; the WrongName thrown here is
                    // handled by the catch below like any replay error.
                    if (name != profile.Name) { throw new WrongName(profile.Name, "Expected: " + name); }
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                profile.FirstTimeExecution = false;
                this.ZeroDB(name);
            }
        }
        /// <summary>
        /// Resets everything to a brand-new profile under the given name. PlayerPrefs are cleared
        /// except InstanceID, which is saved first and written back when non-empty. Then the log is
        /// wiped, both revisions are set to 0, and a V0_Initialize with nickname "Player" is
        /// applied and serialized as the only entry, leaving LastRevision at 1. Unlike
        /// DefaultActionV0, this applies before serializing and skips Validate.
        /// </summary>
        public void ZeroDB(string name)
        {
            string tempInstanceID = PlayerPrefs.GetString("InstanceID");
            PlayerPrefs.DeleteAll();
            if (!string.IsNullOrEmpty(tempInstanceID))
                PlayerPrefs.SetString("InstanceID", tempInstanceID);
            PlayerPrefs.Save();
            this.CleanupDatabase();
            profile.Name = name;
            profile.LastRevision = 0;
            profile.ServerRevision = 0;

            using (ActionStream actions = new ActionStream(ms_))
            {
                V0_Initialize act = new V0_Initialize()
                {
                    Name = name,
                    Nickname = "Player"
                };
                act.Apply(ref profile);
                act.Serialize(actions, ref profile);
                profile.LastRevision = 1;
            }
        }

        /// <summary>
        /// Records the current LastRevision as the lock ApplyDiff uses to tell later local actions
        /// apart, and returns every entry after the server revision, that is, the changes the
        /// server has not yet confirmed.
        /// </summary>
        public string LastDiff()
        {
			LastDiffRevisionLock = Profile.LastRevision;
            return this.GetDiff(Profile.Name, Profile.ServerRevision);
        }
        /// <summary>
        /// Serializes every entry after fromRevision into JSON of the Diff shape: name, an actions
        /// array, and fromRevision as the revision field. The result is cached and reused while
        /// both fromRevision and the profile's LastRevision are unchanged; any other call rebuilds
        /// it.
        /// </summary>
        public string GetDiff(string name, int fromRevision)
        {
            if (diffCache != null)
            {
                if (fromRevision == diffCacheFrom && profile.LastRevision == diffCacheTo)
                {
                    return diffCache;
                }
                diffCache = null;
            }


            if (diffCache == null)
            {
                bool first = true;
                // This local builder hides the stream field of the same name, which is why the
                // stream below is reached as this.ms_.
                StringBuilder ms_ = new StringBuilder();
                ms_.Append("{\"name\":\"").Append(name).Append("\",\"actions\":[");

                int fromid = fromRevision;
                using (ActionStream actions = new ActionStream(this.ms_))
                {
                    ActionStream.Action action;
                    while ((action = actions.Next(fromid)) != null)
                    {
                        fromid = action.ID;

                        if (!first) { ms_.Append(","); }
                        first = false;

                        // Each entry goes through LitJson as a Diff.Action, so the keys id, type,
                        // data, version and stamp match what a receiving Diff expects.
                        ms_.Append(LitJson.JsonMapper.ToJson(new Diff.Action()
                        {
                            id = action.ID,
                            type = action.Class,
                            data = action.Payload,
                            version = action.Revision,
                            stamp = action.Stamp
                        }));
                    }
                }

                // The revision written is the base the actions follow, not the last ID, which is
                // what ApplyDiff on the other side compares against.
                ms_.Append("],\"revision\":").Append(fromRevision).Append("}");

                diffCache = ms_.ToString();
                diffCacheFrom = fromRevision;
                diffCacheTo = profile.LastRevision;
                // With no entries after fromRevision, fromid stays at fromRevision; otherwise it
                // ends at the last stored ID. For example from 5 with entries up to 9, fromid is 9
                // and must equal LastRevision.
                if (fromid != profile.LastRevision) { Debug.LogError("Profile LastRevision not equal to last action id!"); }
            }

            return diffCache;
        }
        /// <summary>
        /// Replays the whole log into a scratch profile and lists every entry that changed Gems,
        /// Money or Fuel, with the signed change, the action's Dump and its stamp as local time
        /// text. For example money going from 1000 to 1500 gives an entry whose "money" is "500".
        /// Unlike Details, an unknown or invalid entry throws out of the getter.
        /// </summary>
        public List<Dictionary<string, string>> Statment
        {
            get
            {
                var ret = new List<Dictionary<string, string>>();

                var buff = new ProfileV0();

                // Starting balances come from a fresh ProfileV0, so the first entry's changes are
                // measured against its defaults.
                var oldgems = (int)buff.Gems;
                var oldfuel = (double)buff.Fuel;
                var oldmoney = (double)buff.Money;

                buff.FirstTimeExecution = false;
                using (ActionStream actions = new ActionStream(ms_))
                {
                    int lastId = 0;
                    ActionStream.Action action = null;
                    do
                    {
                        action = actions.Next(lastId);
                        if (action != null)
                        {
                            lastId = action.ID;
                            ActionV0 act = null;
                            act = this.GetType().Assembly.CreateInstance("LorleMex." + action.Class) as ActionV0;
                            if (act == null) { throw new InvalidException("Can't find action type: " + action.Class); }
                            act.ActionId = lastId;
                            act.ActionVersion = action.Revision;
                            act.ActionPayload = action.Payload;
                            act.ActionStamp = action.Stamp;
                            act.Initialize(action);
                            if (!act.Validate(buff))
                            {
                                throw new InvalidException("action is not valide : type is " + act.GetType() + " Error is : " + act.Error + " dump : " + act.Dump());
                            }

                            act.Apply(ref buff);

                            System.Collections.Generic.Dictionary<string, string> temp = null;
                            if (oldgems != buff.Gems)
                            {
                                temp = new Dictionary<string, string>();
                                temp["gold"] = (buff.Gems - oldgems).ToString();
                                oldgems = buff.Gems;
                            }
                            if (oldmoney != buff.Money)
                            {
                                if (temp == null) temp = new Dictionary<string, string>();
                                temp["money"] = (buff.Money - oldmoney).ToString();
                                oldmoney = buff.Money;
                            }
                            if (oldfuel != buff.Fuel)
                            {
                                if (temp == null) temp = new Dictionary<string, string>();
                                temp["fuel"] = (buff.Fuel - oldfuel).ToString();
                                oldfuel = buff.Fuel;
                            }
                            if (temp != null)
                            {

                                temp["dump"] = act.Dump();
                                temp["time"] = DateTime.FromOADate(action.Stamp).ToString();
                                ret.Add(temp);
                            }

                            buff.LastRevision = lastId;
                        }
                    } while (action != null);
                }
				
                return ret;
            }
        }
        /// <summary>
        /// Replays the whole log into a scratch profile and builds a per-entry report with the
        /// balances after each entry, purchase and event details, and summary totals. An unknown or
        /// invalid entry is recorded with an Error and skipped without applying, so later entries
        /// are validated against a profile that lacks it. Any exception inside one entry's handling
        /// is stored in that entry's Error and the loop continues. Each call repeats the full
        /// replay.
        /// </summary>
        public ProfileDetail Details
        {
            get
            {
                var ret = new ProfileDetail();
                var actions = ret.Actions;

                var buff = new ProfileV0();

                buff.FirstTimeExecution = false;
                using (ActionStream s = new ActionStream(ms_))
                {
                    int lastId = 0;
                    ActionStream.Action action = null;
                    do
                    {
                        action = s.Next(lastId);
                        if (action != null)
                        {
                            lastId = action.ID;
                            var pa = new ProfileAction();
                            // The entry is added to the report before any checks, so failed
                            // entries also appear, carrying only Action and Error.
                            actions.Add(pa);
                            pa.Action = action;
                            try
                            {
                                ActionV0 act = null;
                                act = this.GetType().Assembly.CreateInstance("LorleMex." + action.Class) as ActionV0;
                                if (act == null) { pa.Error = "Can't find action type: " + action.Class; continue; }
                                act.ActionId = lastId;
                                act.ActionVersion = action.Revision;
                                act.ActionPayload = action.Payload;
                                act.ActionStamp = action.Stamp;
                                act.Initialize(action);
                                if (!act.Validate(buff))
                                {
                                    pa.Error = "action is not valide : type is " + act.GetType() + " Error is : " + act.Error + " dump : " + act.Dump();
                                    continue;
                                }

                                act.Apply(ref buff);

                                pa.Version = action.Revision;
                                pa.Dump = act.Dump();

                                pa.Gems = buff.Gems;
                                pa.Money = buff.Money;
                                pa.Fuel = buff.Fuel;
                                pa.Nitro = buff.Nitro;
                                pa.XP = buff.XP;
                                pa.Level = buff.Level;

                                // Supply and consumption totals are the scratch profile's running
                                // values after this entry, not per-entry amounts.
                                pa.GemsIn = buff.SupplyGold;
                                pa.MoneyIn = buff.SupplyMoney;
                                pa.GemsOut = buff.ConsumptionGold;
                                pa.MoneyOut = buff.ConsumptionMoney;
                                pa.Trophy = buff.Trophy;
                                // Starts at -1; career and daily results replace it with their
                                // Area, and the CurrentGame read after the event handling sets it
                                // again for every entry that gets that far.
                                pa.Hood = (int)-1;

                                int ngems = 0;
                                int nnitro = 0;

                                // Buy
                                if (act.GetType() == typeof(V0_BuyGems))
                                {
                                    V0_BuyGems v = (V0_BuyGems)act;
                                    ret.addReceipt(v.TransactionReceipt);
                                    pa.Receipt = v.TransactionReceipt;
                                    pa.IsBuyItem = true;
                                    pa.ItemType = v.GetType().Name;
                                    pa.ItemInfo = v.Gems + string.Empty;
                                }
                                else if (act.GetType() == typeof(V0_BuyMoney))
                                {
                                    V0_BuyMoney v = (V0_BuyMoney)act;
                                    ret.addReceipt(v.TransactionReceipt);
                                    pa.Receipt = v.TransactionReceipt;
                                    pa.IsBuyItem = true;
                                    pa.ItemType = v.GetType().Name;
                                    pa.ItemInfo = v.Money + string.Empty;
                                }
                                else if (act.GetType() == typeof(V0_BuyItem))
                                {
                                    V0_BuyItem v = (V0_BuyItem)act;
                                    ret.addReceipt(v.TransactionReceipt);
                                    pa.Receipt = v.TransactionReceipt;
                                    pa.IsBuyItem = true;
                                    pa.ItemType = v.GetType().Name;
                                    pa.ItemInfo = v.Key + string.Empty;
                                }
                                else if (act.GetType() == typeof(V0_BuyHood))
                                {
                                    V0_BuyHood v = (V0_BuyHood)act;
                                    ret.addReceipt(v.TransactionReceipt);
                                    pa.Receipt = v.TransactionReceipt;
                                    pa.IsBuyItem = true;
                                    pa.ItemType = v.GetType().Name;
                                    pa.ItemInfo = v.Hood + string.Empty;
                                }
                                else if (act.GetType() == typeof(V0_BuyNitro))
                                {
                                    V0_BuyNitro v = (V0_BuyNitro)act;
                                    pa.IsBuyItem = true;
                                    pa.ItemType = v.GetType().Name;
                                    pa.ItemInfo = v.Amount + string.Empty;
                                }
                                else if (act.GetType() == typeof(V0_BuyNumberPlate))
                                {
                                    V0_BuyNumberPlate v = (V0_BuyNumberPlate)act;
                                    pa.IsBuyItem = true;
                                    pa.ItemType = v.GetType().Name;
                                    pa.ItemInfo = v.Number;
                                }
                                else if (act.GetType() == typeof(V0_BuyFuel))
                                {
                                    V0_BuyFuel v = (V0_BuyFuel)act;
                                    pa.IsBuyItem = true;
                                    pa.ItemType = v.GetType().Name;
                                    pa.ItemInfo = v.Fuel + string.Empty;
                                }
                                else if (act.GetType() == typeof(V0_BuyShield))
                                {
                                    V0_BuyShield v = (V0_BuyShield)act;
                                    pa.IsBuyItem = true;
                                    pa.ItemType = v.GetType().Name;
                                    pa.ItemInfo = v.ShieldType.ToString();
                                }
                                else if (act.GetType() == typeof(V0_BuySpecialFuel))
                                {
                                    V0_BuySpecialFuel v = (V0_BuySpecialFuel)act;
                                    pa.IsBuyItem = true;
                                    pa.ItemType = v.GetType().Name;
                                    pa.ItemInfo = v.Amount + string.Empty;
                                }
                                else if (act.GetType() == typeof(V0_HealFuel))
                                {
                                    V0_HealFuel v = (V0_HealFuel)act;
                                    pa.IsBuyItem = true;
                                    pa.ItemType = v.GetType().Name;
                                    pa.ItemInfo = v.Amount + string.Empty;
                                }

                                // Events
                                else if (act.GetType() == typeof(V0_CareerResult))
                                {
                                    pa.IsEvent = true;
                                    V0_CareerResult v = (V0_CareerResult)act;
                                    // Save-me and nitro gold figures are computed against the
                                    // scratch profile after this entry has been applied.
                                    ngems = v.GoldSpendBySaveMe(buff);
                                    nnitro = v.GoldSpendByNitro(buff);
                                    pa.Hood = v.Area;
                                    pa.NitroOut = v.UsedNitro;
                                    pa.NitroIn = v.BoughtNitro;
                                    pa.WinPercentage = v.WinPercentage;

                                }
                                else if (act.GetType() == typeof(V0_DailyMatchResult))
                                {
                                    pa.IsEvent = true;
                                    V0_DailyMatchResult v = (V0_DailyMatchResult)act;
                                    ngems = v.GoldSpendBySaveMe(buff);
                                    nnitro = v.GoldSpendByNitro(buff);
                                    pa.Hood = v.Area;
                                    pa.NitroOut = v.UsedNitro;
                                    pa.NitroIn = v.BoughtNitro;
                                    pa.WinPercentage = v.WinPercentage;

                                }
                                else if (act.GetType() == typeof(V0_OnlineAttackResult))
                                {
                                    pa.IsEvent = true;
                                    V0_OnlineAttackResult v = (V0_OnlineAttackResult)act;
                                    ngems = v.GoldSpendBySaveMe(buff);
                                    nnitro = v.GoldSpendByNitro(buff);
                                    pa.NitroOut = v.Session.GetMainPlayer().UsedNitro;
                                    pa.NitroIn = v.Session.GetMainPlayer().BoughtNitro;
                                    pa.WinPercentage = v.Session.GetMainPlayer().WinPercentage;

                                }
                                else if (act.GetType() == typeof(V0_OnlineDefenceResult))
                                {
                                    pa.IsEvent = true;
                                    V0_OnlineDefenceResult v = (V0_OnlineDefenceResult)act;
                                    ngems = v.GoldSpendBySaveMe(buff);
                                    nnitro = v.GoldSpendByNitro(buff);
                                    pa.NitroOut = v.Session.GetMainPlayer().UsedNitro;
                                    pa.NitroIn = v.Session.GetMainPlayer().BoughtNitro;
                                    pa.WinPercentage = v.Session.GetMainPlayer().WinPercentage;

                                }
                                else if (act.GetType() == typeof(V0_EventResult))
                                {
                                    pa.IsEvent = true;
                                    V0_EventResult v = (V0_EventResult)act;
                                    ngems = v.GoldSpendBySaveMe(buff);
                                    nnitro = v.GoldSpendByNitro(buff);
                                    pa.NitroOut = v.Session.GetMainPlayer().UsedNitro;
                                    pa.NitroIn = v.Session.GetMainPlayer().BoughtNitro;
                                    pa.WinPercentage = v.Session.GetMainPlayer().WinPercentage;

                                }


                                // In Event ....
                                if (pa.IsEvent)
                                {
                                    // Override cars, named by their latest-version model, take
                                    // precedence over the playing car indices into the garage.
                                    if (buff.OverrideMyCar != null && buff.OverrideMyCar.Count > 0)
                                    {
                                        pa.Cars = new List<string>();
                                        for (int i = 0; i < buff.OverrideMyCar.Count; i++)
                                        {
                                            pa.Cars.Add(buff.OverrideMyCar[i].ToLastVersion().Model);
                                        }
                                    }
                                    else if (buff.PlayingCars != null && buff.PlayingCars.Count > 0)
                                    {
                                        pa.Cars = new List<string>();
                                        for (int i = 0; i < buff.PlayingCars.Count; i++)
                                        {
                                            pa.Cars.Add(buff.Garage.Cars[buff.PlayingCars[i]].ReadableName);
                                        }
                                    }

                                    // Crew starts true and becomes false when any playing driver
                                    // index is -1; for example PlayingDrivers [2, -1] lists one
                                    // driver and counts the entry under PlayNormal. The override
                                    // driver path never clears it.
                                    pa.Crew = true;
                                    if (buff.OverrideMyDriver != null && buff.OverrideMyDriver.Count > 0)
                                    {
                                        pa.Drivers = new List<string>();
                                        foreach (DriverItemV0 d in buff.OverrideMyDriver)
                                        {
                                            pa.Drivers.Add(d.category + " "+  d.level);
                                        }
                                    }
                                    else if (buff.PlayingDrivers != null && buff.PlayingDrivers.Count > 0)
                                    {
                                        pa.Drivers = new List<string>();
                                        foreach (int d in buff.PlayingDrivers)
                                        {
                                            if (d == -1)
                                            {
                                                pa.Crew = false;
                                            }
                                            else
                                            {
                                                DriverItemV0 Crew = buff.Garage.Drivers[(int)d];
                                                pa.Drivers.Add(Crew.category + " " + Crew.level);
                                            }
                                        }
                                    }
                                    if (pa.Crew) { ret.PlayCrew++; }
                                    else { ret.PlayNormal++; }

                                    // LastHood keeps the highest hood seen so far, not the most
                                    // recent one.
                                    if (ret.LastHood < pa.Hood) { ret.LastHood = pa.Hood; }

                                    pa.GemsSpentSaveMe = ngems;
                                    ret.GemsSpentSaveMe += ngems;
                                    // The event name is looked up from the current game's sheet
                                    // indices only when a current game exists.
                                    if (buff.CurrentGame != null) pa.EventName = buff.Areas[buff.CurrentGame.Hood].Garages[buff.CurrentGame.Garage].Games[buff.CurrentGame.Game].Name;
                                    ret.LastEvent = pa.EventName;
                                }


                                // Hood and garage are read from buff.CurrentGame after every
                                // applied entry; an exception here is caught below and stored in
                                // the entry's Error, and LastRevision is not advanced for that
                                // entry.
                                var hood = buff.CurrentGame.Hood;
                                var garageIndex = buff.CurrentGame.Garage;
                                var garage = buff.Areas[hood].Garages[garageIndex];
                                pa.Hood = hood;
                                pa.GarageIndex = garageIndex;
                                pa.Garage = garage.Name;
                                if (ret.LastHood < pa.Hood) { ret.LastHood = pa.Hood; }

                                ret.LastGarageIndex = pa.GarageIndex;
                                ret.LastGarage = pa.Garage;
                                buff.LastRevision = lastId;
                            }
                            catch (Exception ex)
                            {
                                pa.Error = ex.Message;
                            }
                        }
                    } while (action != null);
                }

                // The final car and driver lists describe the scratch garage after the whole log
                // has been replayed.
                foreach(CarV0 c in buff.Garage.Cars)
                {
                    ret.Cars.Add(c.ReadableName);
                }
                foreach(DriverItemV0 d in buff.Garage.Drivers)
                {
                    ret.Drivers.Add(d.category + " " + d.level);
                }
                return ret;
            }
        }
        /// <summary>
        /// Each read rebuilds Details, so it replays the whole log every time.
        /// </summary>
        public List<ProfileAction> Actions { get { return Details.Actions; } }

        /// <summary>
        /// Flushes and closes the stream once and sets it to null, so later calls do nothing; any
        /// later member that uses the stream runs against null.
        /// </summary>
        public void Release()
        {
            if (ms_ != null)
            {
                ms_.Flush();
                ms_.Close();
                ms_ = null;
            }
        }

        /// <summary>
        /// Starts one worker thread per Wizard on first use and queues the task on it; the returned
        /// TaskControl lets the caller cancel the task or read its progress and error.
        /// </summary>
        private TaskControl QueueTaskItem(Callback workproc, Callback update, Callback oncomplete, object state)
        {
            TaskControl control = new TaskControl();
            if (thread_ == null)
            {
                thread_ = new WorkingThread();
            }
            thread_.AddTask(new Task(control, workproc, update, oncomplete, state));
            return control;
        }

        public class InfoReply {
            public string version_android;
            public string version_ios;
        }
        public class UpdateInfoReply {
            public string url;
            public string version_android;
            public string version_ios;
        }
        public class HartbeatReply {
            public string sid;
            public bool close;
        }

        public class SyncReply {
            public string error;
			public string warning;
			public string sid;
            public bool reload;
            public bool close;
            /// <summary>
            /// Carries a diff in the same Diff shape that GetDiff produces.
            /// </summary>
            public Diff diff;
        }
        public class BannedReply {
            public string error;
            public string reason;
            public DateTime banned_until;
        }
        public class IsNickNameAvailableReply {
            public bool available;
            public string message;
            public string error;
        }
        public class FindMatchReply {
            public string error;
            public Diff diff;
            public SnapshotV0 oponent;
            public int match;
        }
        public class RequestLeaderboadReply {
            public string error;
            public Diff diff;
            public LeaderboardSnapshotV0[] top;
        }
        public class FightResultReply {
            public string error;
            public Diff diff;
        }
        public class SuggestedReply {
            public string error;
            public string reserv_reason;
            public NumberPlate[] numbers;
        }
        public class BuyNumberPlateReply {
            public string error;
            public string message;
            public string number;
            public Diff diff;
        }
        public class BuyShieldReply {
            public string error;
            public Diff diff;
        }
        
        public class SellNumberPlateReply {
            public string error;
            public string message;
            public string number;
            public Diff diff;
        }

        public class GetClansReply {
            public string error;
            public string message;
            /// <summary>
            /// ClanRecord: id name symbol trophy members rank
            /// </summary>
            public ClanRecord[] clans;
        }

        public class CreateClanReply {
            public string error;
            public string message;
        }
        public class InviteClanReply {
            public string error;
            public string message;
        }
        public class JoinClanReply {
            public string error;
            public string message;
        }
        public class LeaveClanReply {
            public string error;
            public string message;
        }
        public class MyClanReply {
            public string error;
            public int clan_id;
        }
        public class ClanMemberReply {
            public string name;
            public string nickname;
            public string photo;
            public string facebook;
            public int league;
            public int level;
            public int trophy;
            public int win;
            public int lose;
            public int improvement;
            public int hood;
            public bool online;
			public Texture2D fbPhoto;
			
			/// <summary>
			/// Holds the running picture-loading coroutine so a repeated call can stop it before
			/// starting another load.
			/// </summary>
			private System.Collections.IEnumerator cort;

			/// <summary>
			/// Chooses the avatar source: an empty photo shows the "facebook" placeholder file; a
			/// photo containing "facebook" with an ID downloads a 64 by 64 picture once, caches it
			/// in fbPhoto and reuses it afterwards; such a photo without an ID shows the
			/// placeholder; any other photo string is used as the file name. A null icon returns at
			/// once.
			/// </summary>
			public void SetPhotoTo(UITextureDynamic icon)
			{

				if(icon==null) return;
				if(cort!=null) Manager.Instance.StopCoroutine(cort);
				if (string.IsNullOrEmpty (photo)) {			
					icon.File = "facebook";
				} else if (photo.Contains ("facebook")) {				
					if (!string.IsNullOrEmpty (facebook)) {					
						if (fbPhoto == null) {				
							// The callback sets the texture on the icon captured at call time and
							// caches it for later calls.
							cort = FBUtil.GetPictureTexture (facebook, 64, 64, null, true,(Texture2D t) => {

								icon.SetTexture(t);
								fbPhoto=t;
							});
							Manager.Instance.StartCoroutine (cort);	
						} else {
							icon.SetTexture(fbPhoto);
						}
					} else {					
						icon.File = "facebook";
					}
				} else {				
					icon.File = photo;
				}
			}
			public void SetPhotoTo(UITexture icon)
			{
			}
        }
        public class ViewClanReply {
            public string error;
            public string name;
            public string type;
            public string leader;
            public string symbol;
            public string decription;
            public int trophy;
            public int score;
            public int clan_id;
            public int rank;
            public int improvement;
            public ClanMemberReply[] members;
        }
        
        public class ConfigVariable {
            public int ID;
            public string Key;
            public int Type;
            public string Value;
            public string Description;
        }
        public class ConfigVariableReply {
            public string Error;
            public ConfigVariable[] Variables;
        }
        
        public class LeaugeLeaderReply {
            public int rank;
            public string name;
            public string nickname;
            public int trophies;
            public int numOfAttackWin;
            public int numOfDefenceWin;
            public int numOfAttackLose;
            public int numOfDefenceLose;
        }
        public class LeaugeReply {
            public string error;
            public GameRules.Leauge leauge;
            public LeaugeLeaderReply[] leaders;
        }
        
        public class HighscorePlayerReply
        {
            public int Rank;
            public string Name;
            public string PhotoPath;
            public int Trophies;
            public int League;
            public string FacebookID;
			/// <summary>
			/// Downloaded picture cached on this reply object, so only the first SetPhotoTo call
			/// downloads.
			/// </summary>
			private Texture2D fbPhoto;

			/// <summary>
			/// Same source choice as the other avatar setters, but this icon may also carry a
			/// UITexture or UISpritDynamic component; the one that conflicts with the chosen source
			/// is destroyed immediately, and the icon is disabled and re-enabled around each change
			/// of File. The download coroutine is not kept, so a new call cannot stop an earlier
			/// one.
			/// </summary>
			public void SetPhotoTo(UITextureDynamic icon)
			{
				
				if(icon==null) return;

				if (string.IsNullOrEmpty (PhotoPath)) {			
					UITexture y  = icon.gameObject.GetComponent<UITexture>();
					if(y!=null) GameObject.DestroyImmediate(y);
					
					icon.enabled = false;
					
					icon.File = "facebook";
					icon.enabled = true;
				} else if (PhotoPath.Contains ("facebook")) {				
					if (!string.IsNullOrEmpty (FacebookID)) {
						UISpritDynamic x = icon.gameObject.GetComponent<UISpritDynamic>();
						if(x!=null) GameObject.DestroyImmediate(x);
						
						if (fbPhoto == null) {				
							Manager.Instance.StartCoroutine (FBUtil.GetPictureTexture (FacebookID, 64, 64, null, true,(Texture2D t) => {


								// Inside the callback, the sprite component is removed again and
								// File and atlasName are cleared before the texture is set, so the
								// downloaded picture replaces any sprite.
								UISpritDynamic xx = icon.gameObject.GetComponent<UISpritDynamic>();
								if(xx!=null) GameObject.DestroyImmediate(xx);
								
								icon.enabled = false;
								
								
								icon.File ="";
								icon.atlasName = string.Empty;

								icon.SetTexture(t);
								icon.enabled = true;
								
								fbPhoto=t;
							}));	
						} else {
							icon.SetTexture(fbPhoto);
						}
					} else {					
						setEmptyFacebookTo(icon);
					}
				} else {				
					UITexture x  = icon.gameObject.GetComponent<UITexture>();
					if(x!=null) GameObject.DestroyImmediate(x);
					
					icon.enabled = false;
					
					icon.File = PhotoPath;
					icon.enabled = true;
				}
			}
			/// <summary>
			/// Shows the placeholder file after removing any texture component, toggling enabled
			/// around the change as the other branches do.
			/// </summary>
			private void setEmptyFacebookTo(UITextureDynamic icon)
			{
				UITexture x  = icon.gameObject.GetComponent<UITexture>();
				if(x!=null) GameObject.DestroyImmediate(x);
				
				icon.enabled = false;
				
				icon.File = "facebook";
				icon.enabled = true;
			}
        }
        public class HighscoreReply
        {
            public string Error;
            public HighscorePlayerReply[] Players;
        }
        
        public class HighscoreRequest
        {
            public string Country;
            public string[] FacebookIds;
            public string[] PlayersIds;
            public int Limit;
        }

        public class NumberPlate {
            public string number;
            public int gems;
            public int money;
            public bool unique;
        }

        public class UniqueNumbersReply {
            public string error;
            public NumberPlate[] numbers;
        }
        public class News {
            public string Title;
            public string Message;
            public string IconUrl;

        }
        public class NewsReply {
            public string error;
            public News[] news;
        }

        public class FriendInfo {
            public string FBID;
            public string Name;
            public string Nickname;
            //
            public int LastHood;
            public double LastHoodPerformance;
            public int LastGarage;
            public double LastGaragePerformance;
            public int LastGame;
            public double LastGamePerformance;
            public double TotalPerformance;
            //
            public int ClanID;
            public int League;
            public int Money;
            public int Trophies;
            public int Gems;
            public int Xp;
        }
        public class FriendsReply {
            public string Error;
            /// <summary>
            /// FriendInfo:LastHoodPerformance,LastGaragePerformance,LastGamePerformance, FBID, Name, Nickname, XP, Money,Gems,League, Trophies, 
            /// </summary>
            public FriendInfo[] Friends;
        }
        public class FriendsRequest {
            public string[] Friends;
        }
        
        public class Rent
		{
			public CarSnapshot Car;
			public CarV0 CarV0;
			public DriverSnapshot Driver;
		}
		
		public class Gift
		{
			public string CarItemPrdID;
			public int Nos;
			public int Fuel;
		}
		
		public class RequestInfo {
			public int RequestID;
			public int RequestType;
			public int ParentRequestID;
			public int State;
			public int ToClanID;
			public string[] ToProfiles;
			public string[] ToFacebook;
			public string Payload;
			public Rent Rent;
			public Gift Gift;
			public DateTime ExpiresAt;
		}
		
        public class Request {
            public int ID;
            public int Type;
            public int RequestID;
            public bool Accepted;
            public bool Declined;
            public bool Used;
            public int SenderClanID;
            public int SenderLeague;
            public string SenderName;
            public string SenderNickname;
            public string SenderFacebookID;
            public string Payload;
            public DateTime CreateAt;
            public DateTime ExpiresAt;
            public string[] FriendFacebookIDs;
        }
        
        public class RecievedRequest {
            public int ID;
            public int Type;
            public string SenderName;
            public string Payload;
            public bool Accepted;
            public bool Used;
            public DateTime Date;
        }
        public class RecievedFuel {
            public int amount;
            public DateTime Date;
        }

        public class RecievedNos {
            public int amount;
            public DateTime Date;
        }

        public class RecievedCash {
            public int amount;
            public DateTime Date;
        }

        public class CrashLogReply {
            public string Error;
        }
        public class GeneralReply {
            public string Error;
            public string Message;
        }
        public class GetRequestsReply {
            public string Error;
            /// <summary>
            /// Request: ID, Type, RequestID, Accepted, Declined, Used, SenderClanID, SenderLeague, SenderNickname, SenderName, SenderFacebookID, Payload, CreateAt, ExpiresAt
            /// </summary>
            public Request[] Requests;
        }
        public class GetSentRequestsList {
            public int Type;
            /// <summary>
            /// Starts as an empty list so a reply built with the parameterless constructor never
            /// holds null; the two-argument constructor stores the given list reference itself.
            /// </summary>
            public List<string> List = new List<string>();

            public GetSentRequestsList() { }
            public GetSentRequestsList(int type, List<string> list) { this.Type = type; this.List = list; }
        }
        public class GetSentRequestsReply {
            public string Error;
            public List<GetSentRequestsList> SentRequests = new List<GetSentRequestsList>();
        }
        public class NotifyFriendPayload {
            public string Key;
            public string Text;
        }
        public class AccceptRequestReply {
            public string Error;
            public Diff diff;
        }
        public class DeclineRequestReply
        {
            public string Error;
            public Diff diff;
        }
        public class PostMessageReply {
            public string Error;
        }
        public class PostMessageRequest {
            public string Message;
            public bool ToClan;
            public string[] Friends;
        }
		public class RespondRequest {
			public string Name;
			public string Nickname;
			public string FacebookID;
			public string Photo;
			public int    RequestId;
			public int    RequestType;
		}
        public class MessagePayload
        {
			public int RequestId;
			public RequestType RequestType;
			public int ParentRequestId;
			public bool Accepted;
			public bool Rejected;
			public bool Canceled;
			
			public Gift Gift;
			public Rent Rent;
			
			public string RequestTo;
			public string Actor;
			
			public RespondRequest[] Responds;
			
            public string Message()
            {
                return "Sam make it please";
            }
        }
        public class MessageReply
        {
            public int ID;
            public string Name;
            public string Nickname;
            public string FacebookID;
            public string Message;
            public string Photo;
            public MessagePayload Payload;            
            public DateTime ExpiresAt;
            public int ClanID;
            public int League;
            public int Money;            
            public int Trophies;
            public int Gems;
            public int Xp;
            public DateTime Time;
			
			// Not from server, we may cach the response for the requsts
			public CarV0 cashedCar;
			public bool inProgress;
			public int serverRevision;
            /// <summary>
            /// object.Equals handles the same reference and the case of two nulls without calling
            /// this operator again; a single null returns false. Otherwise two messages are equal
            /// when ID, Name, ExpiresAt and the payload's request IDs and Accepted, Rejected and
            /// Canceled flags match, so text, sender stats and Time are ignored.
            /// </summary>
            public static bool operator ==(MessageReply msg1, MessageReply msg2)
            {
                if(object.Equals(msg1, msg2)) return true;
                if(object.Equals(msg1, null) || object.Equals(msg2, null)) return false;
                
				if(msg1.ID != msg2.ID) return false;
				if(   msg1.Name != msg2.Name
                   || msg1.ExpiresAt != msg2.ExpiresAt
                   || msg1.Payload.ParentRequestId != msg2.Payload.ParentRequestId
                   || msg1.Payload.RequestId != msg2.Payload.RequestId
                   || msg1.Payload.Accepted != msg2.Payload.Accepted
                   || msg1.Payload.Rejected != msg2.Payload.Rejected
                   || msg1.Payload.Canceled != msg2.Payload.Canceled) return false;
                return true;
            }

            /// <summary>
            /// Defined as the negation of the operator above, so both always agree.
            /// </summary>
            public static bool operator !=(MessageReply msg1, MessageReply msg2)
            {
                return !(msg1 == msg2);
            }

			public Texture2D fbPhoto;
			
			private System.Collections.IEnumerator cort;
			/// <summary>
			/// Like the clan member variant, but the placeholder is shown while the picture
			/// downloads, and a non-Facebook photo is loaded from a fixed atlas with surrounding
			/// whitespace trimmed from its name.
			/// </summary>
			public void SetPhotoTo(UITextureDynamic icon)
			{				
				if(icon==null) return;
				if(cort!=null) Manager.Instance.StopCoroutine(cort);
				if (string.IsNullOrEmpty (Photo)) {			
					icon.File = "facebook";
				} else if (Photo.Contains ("facebook")) {				
					if (!string.IsNullOrEmpty (FacebookID)) {
						if (fbPhoto == null) {	
							icon.File = "facebook";
							cort = FBUtil.GetPictureTexture (FacebookID, 64, 64, null, true,(Texture2D t) => {
								icon.SetTexture(t);
								fbPhoto=t;
							});
							Manager.Instance.StartCoroutine (cort);	
						} else {
							icon.SetTexture(fbPhoto);
						}
					} else {					
						icon.File = "facebook";
					}
				} else {	
					icon.atlasName = "telvabex_atlas1";
					icon.File = Photo.Trim();
				}
			}
			public void SetPhotoTo(UITexture icon)
			{
				
			}
        }
        public class GetMessagesReply
        {
            public string Error;
            public MessageReply[] Messages;
        }
        public class GetMessagesRequest
        {
            public int LastID;
            public int Limit;
            public bool Clan;
            public bool Private;
            public bool Global;
            public string[] Friends;
        }

        public class PostReply
        {
            public int ID;
            public string AnsweredBy;
            public string Message;
            public DateTime Time;
        }
        public class GetPostsReply
        {
            public string Error;
            public PostReply[] Posts;
        }

        public class GetPostsRequest
        {
            public int LastID;
            public int Limit;
        }

        public class PostPostReply
        {
            public string Error;
        }
        
        public class PostPostRequest
        {
            public string Message;
        }


        public class TopSeller
        {
            public string ItemKey;
            public string Data;
            public string Message;
        }
        public class TopSellerReply
        {
            public string error;
            public TopSeller[] topsellers;
        }

        public class NotificationReply
        {
            public string ID;
            public string Icon;
            public string SpeakerIcon;
            public string Message;
            public string Action;
            public string Data;
            public DateTime After;
            public DateTime Before;
        }

        public class NotificationsReply
        {
            public string error;
            public NotificationReply[] notifications;
        }


        public class RequestTokenReply
        {
            public string error;
        }


        public class InReply
        {
            public string Error;
            public SnapshotV0 Snapshot;
        }

        public class GetProfileSnapshotReply
        {
            public string Error;
            public SnapshotV0 Snapshot;
        }


        public class GetOfferReply
        {
            public OfferRecord[] Offers;
        }

        /// <summary>
        /// Bundles the three callbacks with their shared state and control; Canceled reads through
        /// to the control so a cancel from any thread is seen when the worker dequeues the task.
        /// </summary>
        private class Task
        {
            private Callback workproc_;
            private Callback update_;
            private Callback oncomplete_;
            private object state_;
            private TaskControl control_;

            public Task(TaskControl control, Callback workproc, Callback update, Callback oncomplete, object state)
            {
                this.workproc_ = workproc;
                this.oncomplete_ = oncomplete;
                this.update_ = update;
                this.control_ = control;
                this.state_ = state;
            }

            public TaskControl Control { get { return control_; } }
            public Callback Workproc { get { return workproc_; } }
            public Callback Update { get { return update_; } }
            public Callback OnComplete { get { return oncomplete_; } }
            public object State { get { return state_; } }
            public bool Canceled { get { return control_.Canceled; } }

        }

        /// <summary>
        /// All three task callbacks receive the same control and state objects.
        /// </summary>
        public delegate void Callback(TaskControl control, object state);

        /// <summary>
        /// Shared between the caller and the worker thread: Cancel marks the task, Progress is read
        /// and written under a lock on this object, and Error receives the message and stack trace
        /// when a callback throws.
        /// </summary>
        public class TaskControl
        {
            private bool canceled_ = false;
            private double progress_ = 0;

            public string Error;

            public TaskControl()
            {
            }

            public bool Canceled
            {
                get { return canceled_; }
            }

            public void Cancel()
            {
                this.canceled_ = true;
            }

            public double Progress
            {
                get
                {
                    double progress = 0;
                    lock (this) { progress = progress_; }
                    return progress;
                }
                set { lock (this) { progress_ = value; } }
            }
        }

        /// <summary>
        /// Runs queued tasks one at a time on a background thread. Workproc runs on that thread,
        /// while OnComplete and the current task's Update callback run on whichever thread calls
        /// Update. Finished tasks move from the work queue to the done queue, each guarded by its
        /// own lock.
        /// </summary>
        private class WorkingThread
        {
            /// <summary>
            /// Each AddTask releases one count; Run waits at most 10 ms, so the loop also wakes on
            /// its own to recheck loop_ and the queue.
            /// </summary>
            private System.Threading.Semaphore sem_ = new System.Threading.Semaphore(1, 999999);
            private System.Threading.Thread thread_;

            Queue<Task> work_queue_ = new Queue<Task>();
            Queue<Task> done_queue_ = new Queue<Task>();

            private Task curTask_ = null;
            private object curTaskLock_ = new object();

            private bool loop_ = true;

            public WorkingThread()
            {
                thread_ = new System.Threading.Thread(Run);
                thread_.Start();
            }

            public bool Loop
            {
                get { return loop_; }
            }

            ~WorkingThread()
            {
                Terminate();
            }

            bool terminated_ = false;

            /// <summary>
            /// Clears pending tasks, stops the loop and releases the semaphore so the thread wakes
            /// and exits; a task already running finishes first. The terminated_ flag makes
            /// repeated calls, including the finalizer's, do nothing.
            /// </summary>
            public void Terminate()
            {
                if (!terminated_)
                {
                    lock (work_queue_)
                    {
                        work_queue_.Clear();
                        this.loop_ = false;
                        sem_.Release(1);
                        thread_ = null;
                    }

                    terminated_ = true;
                }
            }

            public void AddTask(Task task)
            {
                lock (work_queue_) { work_queue_.Enqueue(task); }
                sem_.Release(1);
            }

            /// <summary>
            /// Delivers every finished task's OnComplete, then calls Update once on the task
            /// currently running, if any. Exceptions from either callback are stored in the task's
            /// Error instead of propagating. OnComplete is called without a null check because Run
            /// only queues tasks that have one.
            /// </summary>
            public void Update()
            {
                Task task = null;
                bool found = true;
                while (found)
                {
                    task = null;
                    found = false;
                    lock (done_queue_)
                    {
                        if (done_queue_.Count > 0)
                        {
                            found = true;
                            task = done_queue_.Dequeue();
                        }
                    }

                    if (task != null)
                    {
                        try
                        {
                            task.OnComplete(task.Control, task.State);
                        }
                        catch (Exception err)
                        {
                            task.Control.Error = err.Message + err.StackTrace;
                        }
                    }
                }

                lock (curTaskLock_) { task = curTask_; }

                if (task != null && task.Update != null)
                {
                    try
                    {
                        task.Update(task.Control, task.State);
                    }
                    catch (Exception err)
                    {
                        task.Control.Error = err.Message + err.StackTrace;
                    }
                }
            }

            /// <summary>
            /// Takes one task per wake-up. A cancelled task skips its Workproc but still reaches
            /// the done queue when it has an OnComplete, so its completion still runs. curTask_ is
            /// set only while Workproc runs, which is when Update can forward progress calls to it.
            /// </summary>
            private void Run()
            {
                while (loop_)
                {
                    // The wait result is ignored; the queue is checked whether the wait was
                    // signalled or timed out.
                    sem_.WaitOne(10);

                    Task task = null;

                    lock (work_queue_)
                    {
                        if (work_queue_.Count > 0)
                        {
                            task = work_queue_.Dequeue();
                        }
                    }

                    if (task != null)
                    {
                        if (task.Canceled)
                        {
                            if (task.OnComplete != null)
                            {
                                lock (done_queue_)
                                {
                                    done_queue_.Enqueue(task);
                                }
                            }
                        }
                        else
                        {
                            lock (curTaskLock_)
                            {
                                curTask_ = task;
                            }

                            try
                            {
                                task.Workproc(task.Control, task.State);
                            }
                            catch (Exception err)
                            {
                                task.Control.Error = err.Message + err.StackTrace;
                            }

                            if (task.OnComplete != null)
                            {
                                lock (done_queue_)
                                {
                                    done_queue_.Enqueue(task);
                                }
                            }

                            lock (curTaskLock_) { curTask_ = null; }
                        }
                    }
                }
            }
        }
    }
}
