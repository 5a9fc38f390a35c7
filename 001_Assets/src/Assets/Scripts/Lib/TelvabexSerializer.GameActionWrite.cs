/*
 * Converts game action messages to and from the protobuf wire format using protobuf-net's
 * low-level ProtoReader and ProtoWriter. The Read overload decodes one AchievmentCompleted message
 * field by field. It creates the instance lazily and discards any field number it does not map.
 * The Write overload encodes any GameAction in two steps: it finds the runtime subtype through a
 * chain of casts and writes that subtype's data as a length-delimited sub-item under a field
 * number reserved for that subtype, then it appends the base Time and IsRemoteCall fields. Each
 * sub-item depends on StartSubItem and EndSubItem being called as a pair around the nested Write
 * call, and a subclass missing from the chain stops the write with an exception.
 */
#pragma warning disable 1591, 0612, 3021
using ProtoBuf;
using ProtoBuf.Meta;

public partial class TelvabexSerializer : ProtoBuf.Meta.TypeModel
{
	/// <summary>
	/// Decodes AchievmentCompleted fields either into the instance passed in or, when null is
	/// passed, into a new one, and returns that instance. A non-null argument is filled in place,
	/// so any field absent from the stream keeps the value the object already had; the result is a
	/// merge, not a reset. Only field numbers 1 to 4 are mapped to properties. Every other number
	/// is consumed and dropped, so data this method does not recognise is lost rather than carried
	/// over.
	/// </summary>
	private static global::PelriVio.AchievmentCompleted Read(global::PelriVio.AchievmentCompleted achievmentCompleted, global::ProtoBuf.ProtoReader protoReader)
	{
		// Holds the field number of the header just read; it is only meaningful inside the loop
		// body.
		int num;
		// ReadFieldHeader returns the next field number and returns zero once the current message
		// or sub-item has no bytes left, which ends the loop. Fields may arrive in any order and a
		// number may appear more than once. Each case overwrites its property, so the last
		// occurrence wins: two copies of field 2 carrying 3 and then 7 leave Count at 7.
		while ((num = protoReader.ReadFieldHeader()) > 0)
		{
		    // Dispatch depends only on the field number; each case then reads the value with the
		    // reader call matching the type of the property it fills.
		    switch (num)
		    {
		        // Field 1 carries the Key string.
		        case (1):
		            // Every case starts with the same lazy creation, so the object comes into
		            // being when the first field of any kind arrives if the caller passed null.
		            // NoteObject tells the reader about the new instance right after it is
		            // constructed and before any property is filled. The same line is repeated in
		            // every branch, so whichever field happens to come first creates and registers
		            // the object.
		            if (achievmentCompleted == null) { achievmentCompleted = new global::PelriVio.AchievmentCompleted(); ProtoReader.NoteObject(achievmentCompleted, protoReader); }
		            global::PelriVio.AchievmentCompleted local = achievmentCompleted;
		            // The string is read into a temporary first so that the next line can decide
		            // whether to assign it.
		            string str = protoReader.ReadString();
		            // A null result leaves any existing Key untouched instead of clearing it. An
		            // empty string is not null, so it is still assigned and replaces the previous
		            // Key.
		            if (str != null) { local.Key = str; }
		            break;
		        // Field 2 carries Count as a 32-bit integer.
		        case (2):
		            if (achievmentCompleted == null) { achievmentCompleted = new global::PelriVio.AchievmentCompleted(); ProtoReader.NoteObject(achievmentCompleted, protoReader); }
		            // Count takes the decoded value as it is, negatives included. Nothing here
		            // checks its range.
		            achievmentCompleted.Count = protoReader.ReadInt32();
		            break;
		        // Field 3 carries UserId.
		        case (3):
		            if (achievmentCompleted == null) { achievmentCompleted = new global::PelriVio.AchievmentCompleted(); ProtoReader.NoteObject(achievmentCompleted, protoReader); }
		            // UserId is stored as a single byte, so it is read with ReadByte instead of a
		            // wider integer read. The property can therefore only hold values from 0 to
		            // 255.
		            achievmentCompleted.UserId = protoReader.ReadByte();
		            break;
		        // Field 4 carries CarIndex, which follows the same one-byte pattern as UserId.
		        case (4):
		            if (achievmentCompleted == null) { achievmentCompleted = new global::PelriVio.AchievmentCompleted(); ProtoReader.NoteObject(achievmentCompleted, protoReader); }
		            // ReadByte fills CarIndex, limiting it to 0 to 255 in the same way as UserId.
		            achievmentCompleted.CarIndex = protoReader.ReadByte();
		            break;
		        // Any other field number, for example a field 5 produced by a writer that knows
		        // more fields, lands here.
		        default:
                    // The instance is created even for an unmapped field, so a message that
                    // carries only unknown fields still yields an object rather than null.
                    if (achievmentCompleted == null) { achievmentCompleted = new global::PelriVio.AchievmentCompleted(); ProtoReader.NoteObject(achievmentCompleted, protoReader); }
		            // SkipField consumes the payload of the unmapped field so that the next
		            // ReadFieldHeader starts at a real header. Without it, the unread payload
		            // would be taken for the next header and decoding would go wrong.
		            protoReader.SkipField();
		            break;
		    }
		}
		// A message with no fields never enters the loop body, and if the caller passed null the
		// method would then return null. This line guarantees a non-null result: for example, zero
		// bytes read with a null argument produce a fresh AchievmentCompleted whose Key, Count,
		// UserId and CarIndex keep their initial values.
		if (achievmentCompleted == null) { achievmentCompleted = new global::PelriVio.AchievmentCompleted(); ProtoReader.NoteObject(achievmentCompleted, protoReader); }
		// When the caller passed an instance, this is that same reference, now updated.
		return achievmentCompleted;
	}

	/// <summary>
	/// Writes one GameAction in two steps: first the payload of its concrete subtype as a nested
	/// message, then the base fields Time (1) and IsRemoteCall (2). Because the sub-item comes
	/// first, the field numbers in the output are not in ascending order. Protobuf readers accept
	/// fields in any order, just as the read loop above does.
	/// </summary>
	private static void Write(global::PelriVio.GameAction gameAction, global::ProtoBuf.ProtoWriter protoWriter)
	{
	    // Casts are tried one after another, and the first that succeeds fixes the field number
	    // and the nested Write overload. An object whose class derives from two of the listed
	    // types would be written under whichever of them is tested first, so the order of these
	    // tests matters if the hierarchy is ever deepened.
	    global::PelriVio.AddPlayer rtti_1 = gameAction as global::PelriVio.AddPlayer;
	    if (rtti_1 != null)
	    {
	        // WireType.String marks a length-delimited payload, which is how a nested message is
	        // carried. Field 7 stands for AddPlayer content, and a reader has to map each of these
	        // numbers back to the same subtype for the round trip to hold.
	        WriteFieldHeader(7, global::ProtoBuf.WireType.String, protoWriter);
	        // StartSubItem opens the nested message and returns a token. That token has to go to
	        // EndSubItem on the same writer, and for a length-delimited item the writer uses it to
	        // record the payload length once the content is known.
	        var token = ProtoWriter.StartSubItem(null, protoWriter);
	        // Overload resolution picks the Write that takes the static type AddPlayer, so
	        // whatever that overload emits goes inside the sub-item and not next to Time and
	        // IsRemoteCall.
	        Write(rtti_1, protoWriter);
	        // The sub-item is closed here, before the base fields are written, which keeps fields
	        // 1 and 2 at the outer level. Closing it later would put Time and IsRemoteCall inside
	        // the subtype's payload, where a reader would interpret them by that subtype's own
	        // field numbering.
	        ProtoWriter.EndSubItem(token, protoWriter);
	    }
	    else
	    {
	        // RemovePlayer is tried only after the AddPlayer cast has failed, and every later else
	        // repeats this step with the next candidate type.
	        global::PelriVio.RemovePlayer rtti_2 = gameAction as global::PelriVio.RemovePlayer;
	        if (rtti_2 != null)
	        {
	            // Field 8 marks RemovePlayer content. The header, open, nested write and close
	            // steps are the same as in the AddPlayer branch, and each branch declares its own
	            // token in its own block, so the tokens never mix.
	            WriteFieldHeader(8, global::ProtoBuf.WireType.String, protoWriter);
	            var token = ProtoWriter.StartSubItem(null, protoWriter);
	            Write(rtti_2, protoWriter);
	            ProtoWriter.EndSubItem(token, protoWriter);
	        }
	        else
	        {
	            // AddSample follows, and its content goes under field 9.
	            global::PelriVio.AddSample rtti_3 = gameAction as global::PelriVio.AddSample;
	            if (rtti_3 != null)
	            {
	                WriteFieldHeader(9, global::ProtoBuf.WireType.String, protoWriter);
	                var token = ProtoWriter.StartSubItem(null, protoWriter);
	                Write(rtti_3, protoWriter);
	                ProtoWriter.EndSubItem(token, protoWriter);
	            }
	            else
	            {
	                // CollectCone content is written under field 10.
	                global::PelriVio.CollectCone rtti_4 = gameAction as global::PelriVio.CollectCone;
	                if (rtti_4 != null)
	                {
	                    WriteFieldHeader(10, global::ProtoBuf.WireType.String, protoWriter);
	                    var token = ProtoWriter.StartSubItem(null, protoWriter);
	                    Write(rtti_4, protoWriter);
	                    ProtoWriter.EndSubItem(token, protoWriter);
	                }
	                else
	                {
	                    // CreateCar takes field 11. The next branch jumps to 14, so this method
	                    // never emits field numbers 12 or 13.
	                    global::PelriVio.CreateCar rtti_5 = gameAction as global::PelriVio.CreateCar;
	                    if (rtti_5 != null)
	                    {
	                        WriteFieldHeader(11, global::ProtoBuf.WireType.String, protoWriter);
	                        var token = ProtoWriter.StartSubItem(null, protoWriter);
	                        Write(rtti_5, protoWriter);
	                        ProtoWriter.EndSubItem(token, protoWriter);
	                    }
	                    else
	                    {
	                        // FinishGame uses field 14, the first number after the gap that
	                        // follows CreateCar.
	                        global::PelriVio.FinishGame rtti_6 = gameAction as global::PelriVio.FinishGame;
	                        if (rtti_6 != null)
	                        {
	                            WriteFieldHeader(14, global::ProtoBuf.WireType.String, protoWriter);
	                            var token = ProtoWriter.StartSubItem(null, protoWriter);
	                            Write(rtti_6, protoWriter);
	                            ProtoWriter.EndSubItem(token, protoWriter);
	                        }
	                        else
	                        {
	                            // PauseGame and ResumeGame, tested next, take the consecutive
	                            // numbers 15 and 16.
	                            global::PelriVio.PauseGame rtti_7 = gameAction as global::PelriVio.PauseGame;
	                            if (rtti_7 != null)
	                            {
	                                WriteFieldHeader(15, global::ProtoBuf.WireType.String, protoWriter);
	                                var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                Write(rtti_7, protoWriter);
	                                ProtoWriter.EndSubItem(token, protoWriter);
	                            }
	                            else
	                            {
	                                global::PelriVio.ResumeGame rtti_8 = gameAction as global::PelriVio.ResumeGame;
	                                if (rtti_8 != null)
	                                {
	                                    WriteFieldHeader(16, global::ProtoBuf.WireType.String, protoWriter);
	                                    var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                    Write(rtti_8, protoWriter);
	                                    ProtoWriter.EndSubItem(token, protoWriter);
	                                }
	                                else
	                                {
	                                    // SetupGame uses field 17. The following branch jumps to
	                                    // 21, so numbers 18 to 20 are never emitted as subtype
	                                    // headers.
	                                    global::PelriVio.SetupGame rtti_9 = gameAction as global::PelriVio.SetupGame;
	                                    if (rtti_9 != null)
	                                    {
	                                        WriteFieldHeader(17, global::ProtoBuf.WireType.String, protoWriter);
	                                        var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                        Write(rtti_9, protoWriter);
	                                        ProtoWriter.EndSubItem(token, protoWriter);
	                                    }
	                                    else
	                                    {
	                                        // SpawnCone takes field 21, after the unused range 18
	                                        // to 20.
	                                        global::PelriVio.SpawnCone rtti_10 = gameAction as global::PelriVio.SpawnCone;
	                                        if (rtti_10 != null)
	                                        {
	                                            WriteFieldHeader(21, global::ProtoBuf.WireType.String, protoWriter);
	                                            var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                            Write(rtti_10, protoWriter);
	                                            ProtoWriter.EndSubItem(token, protoWriter);
	                                        }
	                                        else
	                                        {
	                                            // UpdateConeFocus, ShowCount, StartDrive and
	                                            // StartGame follow with the consecutive numbers 22
	                                            // to 25.
	                                            global::PelriVio.UpdateConeFocus rtti_11 = gameAction as global::PelriVio.UpdateConeFocus;
	                                            if (rtti_11 != null)
	                                            {
	                                                WriteFieldHeader(22, global::ProtoBuf.WireType.String, protoWriter);
	                                                var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                Write(rtti_11, protoWriter);
	                                                ProtoWriter.EndSubItem(token, protoWriter);
	                                            }
	                                            else
	                                            {
	                                                global::PelriVio.ShowCount rtti_12 = gameAction as global::PelriVio.ShowCount;
	                                                if (rtti_12 != null)
	                                                {
	                                                    WriteFieldHeader(23, global::ProtoBuf.WireType.String, protoWriter);
	                                                    var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                    Write(rtti_12, protoWriter);
	                                                    ProtoWriter.EndSubItem(token, protoWriter);
	                                                }
	                                                else
	                                                {
	                                                    global::PelriVio.StartDrive rtti_13 = gameAction as global::PelriVio.StartDrive;
	                                                    if (rtti_13 != null)
	                                                    {
	                                                        WriteFieldHeader(24, global::ProtoBuf.WireType.String, protoWriter);
	                                                        var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                        Write(rtti_13, protoWriter);
	                                                        ProtoWriter.EndSubItem(token, protoWriter);
	                                                    }
	                                                    else
	                                                    {
	                                                        global::PelriVio.StartGame rtti_14 = gameAction as global::PelriVio.StartGame;
	                                                        if (rtti_14 != null)
	                                                        {
	                                                            WriteFieldHeader(25, global::ProtoBuf.WireType.String, protoWriter);
	                                                            var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                            Write(rtti_14, protoWriter);
	                                                            ProtoWriter.EndSubItem(token, protoWriter);
	                                                        }
	                                                        else
	                                                        {
	                                                            // IncreasePlayerTime and SetPlayerTime take fields
	                                                            // 26 and 27. They go through the same sub-item
	                                                            // pairing as the other branches.
	                                                            global::PelriVio.IncreasePlayerTime rtti_15 = gameAction as global::PelriVio.IncreasePlayerTime;
	                                                            if (rtti_15 != null)
	                                                            {
	                                                                WriteFieldHeader(26, global::ProtoBuf.WireType.String, protoWriter);
	                                                                var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                                Write(rtti_15, protoWriter);
	                                                                ProtoWriter.EndSubItem(token, protoWriter);
	                                                            }
	                                                            else
	                                                            {
	                                                                global::PelriVio.SetPlayerTime rtti_16 = gameAction as global::PelriVio.SetPlayerTime;
	                                                                if (rtti_16 != null)
	                                                                {
	                                                                    WriteFieldHeader(27, global::ProtoBuf.WireType.String, protoWriter);
	                                                                    var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                                    Write(rtti_16, protoWriter);
	                                                                    ProtoWriter.EndSubItem(token, protoWriter);
	                                                                }
	                                                                else
	                                                                {
	                                                                    // CollectPole uses field 28.
	                                                                    global::PelriVio.CollectPole rtti_17 = gameAction as global::PelriVio.CollectPole;
	                                                                    if (rtti_17 != null)
	                                                                    {
	                                                                        WriteFieldHeader(28, global::ProtoBuf.WireType.String, protoWriter);
	                                                                        var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                                        Write(rtti_17, protoWriter);
	                                                                        ProtoWriter.EndSubItem(token, protoWriter);
	                                                                    }
	                                                                    else
	                                                                    {
	                                                                        // ShowSaveMe and HideSaveMe take fields 29 and 30,
	                                                                        // the last consecutive run before the numbering
	                                                                        // jumps.
	                                                                        global::PelriVio.ShowSaveMe rtti_18 = gameAction as global::PelriVio.ShowSaveMe;
	                                                                        if (rtti_18 != null)
	                                                                        {
	                                                                            WriteFieldHeader(29, global::ProtoBuf.WireType.String, protoWriter);
	                                                                            var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                                            Write(rtti_18, protoWriter);
	                                                                            ProtoWriter.EndSubItem(token, protoWriter);
	                                                                        }
	                                                                        else
	                                                                        {
	                                                                            global::PelriVio.HideSaveMe rtti_19 = gameAction as global::PelriVio.HideSaveMe;
	                                                                            if (rtti_19 != null)
	                                                                            {
	                                                                                WriteFieldHeader(30, global::ProtoBuf.WireType.String, protoWriter);
	                                                                                var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                                                Write(rtti_19, protoWriter);
	                                                                                ProtoWriter.EndSubItem(token, protoWriter);
	                                                                            }
	                                                                            else
	                                                                            {
	                                                                                // EliminateCar takes field 33, so 31 and 32 are
	                                                                                // never emitted here.
	                                                                                global::PelriVio.EliminateCar rtti_20 = gameAction as global::PelriVio.EliminateCar;
	                                                                                if (rtti_20 != null)
	                                                                                {
	                                                                                    WriteFieldHeader(33, global::ProtoBuf.WireType.String, protoWriter);
	                                                                                    var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                                                    Write(rtti_20, protoWriter);
	                                                                                    ProtoWriter.EndSubItem(token, protoWriter);
	                                                                                }
	                                                                                else
	                                                                                {
	                                                                                    // SwitchToCar jumps to field 45. Numbers 34 to 44
	                                                                                    // and 46 are not produced by this method.
	                                                                                    global::PelriVio.SwitchToCar rtti_21 = gameAction as global::PelriVio.SwitchToCar;
	                                                                                    if (rtti_21 != null)
	                                                                                    {
	                                                                                        WriteFieldHeader(45, global::ProtoBuf.WireType.String, protoWriter);
	                                                                                        var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                                                        Write(rtti_21, protoWriter);
	                                                                                        ProtoWriter.EndSubItem(token, protoWriter);
	                                                                                    }
	                                                                                    else
	                                                                                    {
	                                                                                        // Boost takes field 47, and GearUp and GearDown
	                                                                                        // follow with 48 and 49.
	                                                                                        global::PelriVio.Boost rtti_22 = gameAction as global::PelriVio.Boost;
	                                                                                        if (rtti_22 != null)
	                                                                                        {
	                                                                                            WriteFieldHeader(47, global::ProtoBuf.WireType.String, protoWriter);
	                                                                                            var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                                                            Write(rtti_22, protoWriter);
	                                                                                            ProtoWriter.EndSubItem(token, protoWriter);
	                                                                                        }
	                                                                                        else
	                                                                                        {
	                                                                                            global::PelriVio.GearUp rtti_23 = gameAction as global::PelriVio.GearUp;
	                                                                                            if (rtti_23 != null)
	                                                                                            {
	                                                                                                WriteFieldHeader(48, global::ProtoBuf.WireType.String, protoWriter);
	                                                                                                var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                                                                Write(rtti_23, protoWriter);
	                                                                                                ProtoWriter.EndSubItem(token, protoWriter);
	                                                                                            }
	                                                                                            else
	                                                                                            {
	                                                                                                global::PelriVio.GearDown rtti_24 = gameAction as global::PelriVio.GearDown;
	                                                                                                if (rtti_24 != null)
	                                                                                                {
	                                                                                                    WriteFieldHeader(49, global::ProtoBuf.WireType.String, protoWriter);
	                                                                                                    var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                                                                    Write(rtti_24, protoWriter);
	                                                                                                    ProtoWriter.EndSubItem(token, protoWriter);
	                                                                                                }
	                                                                                                else
	                                                                                                {
	                                                                                                    // ReachEnd and PreFinishGame take fields 50 and 51.
	                                                                                                    // The branch after them skips 52.
	                                                                                                    global::PelriVio.ReachEnd rtti_25 = gameAction as global::PelriVio.ReachEnd;
	                                                                                                    if (rtti_25 != null)
	                                                                                                    {
	                                                                                                        WriteFieldHeader(50, global::ProtoBuf.WireType.String, protoWriter);
	                                                                                                        var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                                                                        Write(rtti_25, protoWriter);
	                                                                                                        ProtoWriter.EndSubItem(token, protoWriter);
	                                                                                                    }
	                                                                                                    else
	                                                                                                    {
	                                                                                                        global::PelriVio.PreFinishGame rtti_26 = gameAction as global::PelriVio.PreFinishGame;
	                                                                                                        if (rtti_26 != null)
	                                                                                                        {
	                                                                                                            WriteFieldHeader(51, global::ProtoBuf.WireType.String, protoWriter);
	                                                                                                            var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                                                                            Write(rtti_26, protoWriter);
	                                                                                                            ProtoWriter.EndSubItem(token, protoWriter);
	                                                                                                        }
	                                                                                                        else
	                                                                                                        {
	                                                                                                            // ShowEvent uses field 53.
	                                                                                                            global::PelriVio.ShowEvent rtti_27 = gameAction as global::PelriVio.ShowEvent;
	                                                                                                            if (rtti_27 != null)
	                                                                                                            {
	                                                                                                                WriteFieldHeader(53, global::ProtoBuf.WireType.String, protoWriter);
	                                                                                                                var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                                                                                Write(rtti_27, protoWriter);
	                                                                                                                ProtoWriter.EndSubItem(token, protoWriter);
	                                                                                                            }
	                                                                                                            else
	                                                                                                            {
	                                                                                                                // AchievmentCompleted is nested under field 54, and
	                                                                                                                // the Read method at the top of this file decodes
	                                                                                                                // that type's fields 1 to 4. Field numbers are
	                                                                                                                // scoped to each message, so a 1 or 2 inside this
	                                                                                                                // sub-item does not clash with the outer Time and
	                                                                                                                // IsRemoteCall fields.
	                                                                                                                global::PelriVio.AchievmentCompleted rtti_28 = gameAction as global::PelriVio.AchievmentCompleted;
	                                                                                                                if (rtti_28 != null)
	                                                                                                                {
	                                                                                                                    WriteFieldHeader(54, global::ProtoBuf.WireType.String, protoWriter);
	                                                                                                                    var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                                                                                    Write(rtti_28, protoWriter);
	                                                                                                                    ProtoWriter.EndSubItem(token, protoWriter);
	                                                                                                                }
	                                                                                                                else
	                                                                                                                {
	                                                                                                                    // CancelBoost takes field 56, so 55 is never
	                                                                                                                    // emitted.
	                                                                                                                    global::PelriVio.CancelBoost rtti_29 = gameAction as global::PelriVio.CancelBoost;
	                                                                                                                    if (rtti_29 != null)
	                                                                                                                    {
	                                                                                                                        WriteFieldHeader(56, global::ProtoBuf.WireType.String, protoWriter);
	                                                                                                                        var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                                                                                        Write(rtti_29, protoWriter);
	                                                                                                                        ProtoWriter.EndSubItem(token, protoWriter);
	                                                                                                                    }
	                                                                                                                    else
	                                                                                                                    {
	                                                                                                                        // ChangeCar uses field 57.
	                                                                                                                        global::PelriVio.ChangeCar rtti_30 = gameAction as global::PelriVio.ChangeCar;
	                                                                                                                        if (rtti_30 != null)
	                                                                                                                        {
	                                                                                                                            WriteFieldHeader(57, global::ProtoBuf.WireType.String, protoWriter);
	                                                                                                                            var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                                                                                            Write(rtti_30, protoWriter);
	                                                                                                                            ProtoWriter.EndSubItem(token, protoWriter);
	                                                                                                                        }
	                                                                                                                        else
	                                                                                                                        {
	                                                                                                                            // SpawnKillerCone, with field 58, is the last
	                                                                                                                            // subtype in the chain. Past this point, no field
	                                                                                                                            // number has been written for the object.
	                                                                                                                            global::PelriVio.SpawnKillerCone rtti_31 = gameAction as global::PelriVio.SpawnKillerCone;
	                                                                                                                            if (rtti_31 != null)
	                                                                                                                            {
	                                                                                                                                WriteFieldHeader(58, global::ProtoBuf.WireType.String, protoWriter);
	                                                                                                                                var token = ProtoWriter.StartSubItem(null, protoWriter);
	                                                                                                                                Write(rtti_31, protoWriter);
	                                                                                                                                ProtoWriter.EndSubItem(token, protoWriter);
	                                                                                                                            }
	                                                                                                                            else 
	                                                                                                                            {
	                                                                                                                                // Only an object whose exact class is GameAction may
	                                                                                                                                // pass with no sub-item. It then gets just the base
	                                                                                                                                // fields written below. Any other class, meaning a
	                                                                                                                                // subclass not listed in the chain, reaches
	                                                                                                                                // ThrowUnexpectedSubtype from TypeModel, which
	                                                                                                                                // throws before Time or IsRemoteCall are written. A
	                                                                                                                                // null gameAction fails every cast and then raises a
	                                                                                                                                // NullReferenceException at the GetType call here.
	                                                                                                                                if (gameAction.GetType() != typeof(global::PelriVio.GameAction)) ThrowUnexpectedSubtype(typeof(global::PelriVio.GameAction), gameAction.GetType());
	                                                                                                                            }
	                                                                                                                        }
	                                                                                                                    }
	                                                                                                                }
	                                                                                                            }
	                                                                                                        }
	                                                                                                    }
	                                                                                                }
	                                                                                            }
	                                                                                        }
	                                                                                    }
	                                                                                }
	                                                                            }
	                                                                        }
	                                                                    }
	                                                                }
	                                                            }
	                                                        }
	                                                    }
	                                                }
	                                            }
	                                        }
	                                    }
	                                }
	                            }
	                        }
	                    }
	                }
	            }
	        }
	    }
	    
		// Time is written only when it is not 0, so a zero time adds no bytes and a reader gets
		// the default. Because this is a floating-point comparison, -0.0f equals 0 and is also
		// skipped, while NaN compares unequal to 0 and is written.
		if (gameAction.Time != default(float))
		{
			// Fixed32 tells the reader that exactly four bytes follow, holding the
			// single-precision value.
			WriteFieldHeader(1, global::ProtoBuf.WireType.Fixed32, protoWriter);
			float value = (float)gameAction.Time;
			// The four bytes hold the float exactly as it is, so, for example, 1.5f reads back as
			// 1.5f with no rounding.
			ProtoWriter.WriteSingle((float)value, protoWriter);
		}
		// IsRemoteCall is written only when true, since false is the default. An action with Time
		// 0 and IsRemoteCall false therefore contributes nothing beyond its subtype sub-item.
		if (gameAction.IsRemoteCall != default(bool))
		{
			// A bool travels as a varint, so true takes a single byte after the field header.
			WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, protoWriter);
			bool value = (bool)gameAction.IsRemoteCall;
			ProtoWriter.WriteBoolean((bool)value, protoWriter);
		}
	}

}
