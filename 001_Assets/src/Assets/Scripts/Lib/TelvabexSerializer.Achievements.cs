/*
 * Reads and writes achievements, achievement lists, Facebook friend records, game mode and game
 * logic enums, and progress restrictions through protobuf-net's ProtoWriter and ProtoReader, as
 * part of the TelvabexSerializer type model. Each message Write emits a field number and wire
 * type, then the value, for each member; most members are skipped when they are null, zero or
 * false. Each matching Read loops over field headers until none remain, creating its object lazily
 * and registering it with NoteObject. Achievements wraps every Achievement in a length-delimited
 * sub-item, so its Write and Read bracket the per-item calls with StartSubItem and EndSubItem.
 * Each Write and its Read share one numbering of fields, and the two must be changed together.
 */
using ProtoBuf.Meta;
using System;
using ProtoBuf;
using System.Collections;
public partial class TelvabexSerializer : TypeModel
{
	/// <summary>
	/// Writes one Achievement as fields 1 to 11. Strings go as wire type 2 (length-delimited),
	/// doubles as wire type 1 (fixed 64-bit) and the bool as wire type 0 (varint), matching the
	/// protobuf wire type numbers. Field numbers here must stay in step with the cases in the
	/// Achievement Read below.
	/// </summary>
	private static void Write(LorleMex.Achievement achievement, ProtoWriter protoWriter)
	{
		object obj = achievement;
		// Only the exact type is accepted; a subclass instance is rejected through
		// ThrowUnexpectedSubtype rather than being written as if it were the base type.
		if (obj.GetType() != typeof(LorleMex.Achievement))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.Achievement),obj.GetType());
		}
		// A null string is left out of the stream entirely, so on read the property keeps whatever
		// value the object already had instead of becoming null.
		string key = achievement.Key;
		if (null != key)
		{
			WriteFieldHeader(1, 2, protoWriter);
			ProtoWriter.WriteString(key,protoWriter);
		}
		string name = achievement.Name;
		if (null != name)
		{
			WriteFieldHeader(2, 2, protoWriter);
			ProtoWriter.WriteString(name,protoWriter);
		}
		string desc = achievement.Desc;
		if (null != desc)
		{
			WriteFieldHeader(3, 2, protoWriter);
			ProtoWriter.WriteString(desc,protoWriter);
		}
		string inGameDesc = achievement.InGameDesc;
		if (null != inGameDesc)
		{
			WriteFieldHeader(4, 2, protoWriter);
			ProtoWriter.WriteString(inGameDesc,protoWriter);
		}
		// Zero doubles are omitted. For example, Count = 0 and CountToDo = 5 writes only field 6,
		// and a later Read leaves Count at the value the new Achievement already holds.
		double count = achievement.Count;
		if (count != 0.0)
		{
			WriteFieldHeader(5, 1, protoWriter);
			ProtoWriter.WriteDouble(count,protoWriter);
		}
		double countToDo = achievement.CountToDo;
		if (countToDo != 0.0)
		{
			WriteFieldHeader(6, 1, protoWriter);
			ProtoWriter.WriteDouble(countToDo,protoWriter);
		}
		string image = achievement.image;
		if (null != image)
		{
			WriteFieldHeader(7, 2, protoWriter);
			ProtoWriter.WriteString(image,protoWriter);
		}
		double gold = achievement.Gold;
		if (gold != 0.0)
		{
			WriteFieldHeader(8, 1, protoWriter);
			ProtoWriter.WriteDouble(gold,protoWriter);
		}
		double xP = achievement.XP;
		if (xP != 0.0)
		{
			WriteFieldHeader(9, 1, protoWriter);
			ProtoWriter.WriteDouble(xP,protoWriter);
		}
		double money = achievement.Money;
		if (money != 0.0)
		{
			WriteFieldHeader(10, 1, protoWriter);
			ProtoWriter.WriteDouble(money,protoWriter);
		}
		// Claimed is written only when true, so false travels as an absent field 11.
		bool claimed = achievement.Claimed;
		if (claimed)
		{
			WriteFieldHeader(11, 0, protoWriter);
			ProtoWriter.WriteBoolean(claimed,protoWriter);
		}
	}

	/// <summary>
	/// Fills an Achievement from the fields of the current message, or from the current sub-item
	/// when called from the Achievements Read. When the caller passes null, a new instance is
	/// created on the first field header and passed to NoteObject before any member is set, so the
	/// reader knows about the object while it is being filled.
	/// </summary>
	private static LorleMex.Achievement Read(LorleMex.Achievement achievement, ProtoReader protoReader)
	{
		int num;
		// ReadFieldHeader returns 0 at the end of the message or sub-item, which ends the loop; a
		// field number that repeats simply overwrites the earlier value.
		while ((num = protoReader.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			// Unknown field numbers are skipped, not rejected, so data carrying extra fields still
			// loads; the object is still created so that it is not null on return.
			default:
				if (achievement == null)
				{
					LorleMex.Achievement achievement2 = new LorleMex.Achievement();
					ProtoReader.NoteObject(achievement2, protoReader);
					achievement = achievement2;
				}
				protoReader.SkipField();
				continue;
			case 11:
				if (achievement == null)
				{
					LorleMex.Achievement achievement3 = new LorleMex.Achievement();
					ProtoReader.NoteObject(achievement3, protoReader);
					achievement = achievement3;
				}
				// Field 11 holds the Claimed flag, written as a varint by the Write above.
				achievement.Claimed = protoReader.ReadBoolean();
				continue;
			case 10:
				if (achievement == null)
				{
					LorleMex.Achievement achievement4 = new LorleMex.Achievement();
					ProtoReader.NoteObject(achievement4, protoReader);
					achievement = achievement4;
				}
				achievement.Money = protoReader.ReadDouble();
				continue;
			case 9:
				if (achievement == null)
				{
					LorleMex.Achievement achievement5 = new LorleMex.Achievement();
					ProtoReader.NoteObject(achievement5, protoReader);
					achievement = achievement5;
				}
				achievement.XP = protoReader.ReadDouble();
				continue;
			case 8:
				if (achievement == null)
				{
					LorleMex.Achievement achievement6 = new LorleMex.Achievement();
					ProtoReader.NoteObject(achievement6, protoReader);
					achievement = achievement6;
				}
				achievement.Gold = protoReader.ReadDouble();
				continue;
			case 7:
				if (achievement == null)
				{
					LorleMex.Achievement achievement7 = new LorleMex.Achievement();
					ProtoReader.NoteObject(achievement7, protoReader);
					achievement = achievement7;
				}
				{
					// A null from ReadString does not overwrite the current value, so image only
					// changes when the stream carries a string; the same guard is used for each
					// string field below.
					LorleMex.Achievement achievement8 = achievement;
					string text = protoReader.ReadString();
					if (text != null)
					{
						achievement8.image = text;
					}
				}
				continue;
			case 6:
				if (achievement == null)
				{
					LorleMex.Achievement achievement9 = new LorleMex.Achievement();
					ProtoReader.NoteObject(achievement9, protoReader);
					achievement = achievement9;
				}
				achievement.CountToDo = protoReader.ReadDouble();
				continue;
			case 5:
				if (achievement == null)
				{
					LorleMex.Achievement achievement10 = new LorleMex.Achievement();
					ProtoReader.NoteObject(achievement10, protoReader);
					achievement = achievement10;
				}
				achievement.Count = protoReader.ReadDouble();
				continue;
			case 4:
				if (achievement == null)
				{
					LorleMex.Achievement achievement11 = new LorleMex.Achievement();
					ProtoReader.NoteObject(achievement11, protoReader);
					achievement = achievement11;
				}
				{
					LorleMex.Achievement achievement12 = achievement;
					string text2 = protoReader.ReadString();
					if (text2 != null)
					{
						achievement12.InGameDesc = text2;
					}
				}
				continue;
			case 3:
				if (achievement == null)
				{
					LorleMex.Achievement achievement13 = new LorleMex.Achievement();
					ProtoReader.NoteObject(achievement13, protoReader);
					achievement = achievement13;
				}
				{
					LorleMex.Achievement achievement14 = achievement;
					string text3 = protoReader.ReadString();
					if (text3 != null)
					{
						achievement14.Desc = text3;
					}
				}
				continue;
			case 2:
				if (achievement == null)
				{
					LorleMex.Achievement achievement15 = new LorleMex.Achievement();
					ProtoReader.NoteObject(achievement15, protoReader);
					achievement = achievement15;
				}
				{
					LorleMex.Achievement achievement16 = achievement;
					string text4 = protoReader.ReadString();
					if (text4 != null)
					{
						achievement16.Name = text4;
					}
				}
				continue;
			case 1:
				if (achievement == null)
				{
					LorleMex.Achievement achievement17 = new LorleMex.Achievement();
					ProtoReader.NoteObject(achievement17, protoReader);
					achievement = achievement17;
				}
				{
					LorleMex.Achievement achievement18 = achievement;
					string text5 = protoReader.ReadString();
					if (text5 != null)
					{
						achievement18.Key = text5;
					}
				}
				continue;
			}
		}
		// An empty message, with no fields at all, still yields a new Achievement rather than
		// null.
		if (achievement == null)
		{
			LorleMex.Achievement achievement19 = new LorleMex.Achievement();
			ProtoReader.NoteObject(achievement19, protoReader);
			achievement = achievement19;
		}
		return achievement;
	}

	/// <summary>
	/// Writes every element of the collection as a repeated field 1. Each element is wrapped in a
	/// sub-item so its own field numbers 1 to 11 do not mix with the list's field 1. An empty
	/// collection writes nothing.
	/// </summary>
	private static void Write(LorleMex.Achievements achievements, ProtoWriter protoWriter)
	{
		object obj = achievements;
		if (obj.GetType() != typeof(LorleMex.Achievements))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.Achievements),obj.GetType());
		}
		// The collection is walked through the non-generic IEnumerator, so each Current is cast to
		// Achievement; an element of any other type makes that cast throw.
		IEnumerator enumerator = achievements.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LorleMex.Achievement achievement = (LorleMex.Achievement)enumerator.Current;
				// Header then StartSubItem then the item's fields then EndSubItem is the order
				// protobuf-net needs to length-prefix the nested message; EndSubItem must receive
				// the token from the matching StartSubItem.
				WriteFieldHeader(1, 2, protoWriter);
				SubItemToken token = ProtoWriter.StartSubItem(achievement,protoWriter);
				Write(achievement, protoWriter);
				ProtoWriter.EndSubItem(token,protoWriter);
			}
		}
		finally
		{
			// The enumerator is disposed in finally when it implements IDisposable, so it is
			// released even if writing an element throws.
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Reads a list of Achievement sub-items and appends them with Add. A non-null argument is
	/// added to, not cleared, so existing elements stay ahead of the ones read; with null, a new
	/// Achievements is created and registered with NoteObject.
	/// </summary>
	private static LorleMex.Achievements Read(LorleMex.Achievements achievements, ProtoReader protoReader)
	{
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			default:
				if (achievements == null)
				{
					LorleMex.Achievements achievements2 = new LorleMex.Achievements();
					ProtoReader.NoteObject(achievements2, protoReader);
					achievements = achievements2;
				}
				protoReader.SkipField();
				continue;
			case 1:
				if (achievements == null)
				{
					LorleMex.Achievements achievements3 = new LorleMex.Achievements();
					ProtoReader.NoteObject(achievements3, protoReader);
					achievements = achievements3;
				}
				// The field number is saved so TryReadFieldHeader can keep consuming consecutive
				// entries with the same number inside this case.
				int field = protoReader.FieldNumber;
				// For example, two items written in a row arrive as two field-1 headers: the outer
				// loop reads the first, this loop reads that item, TryReadFieldHeader(1) takes the
				// second header, and the next call returns false so control goes back to the outer
				// loop.
				do
				{
					LorleMex.Achievements achievements4 = achievements;
					// Passing null makes the Achievement Read build a fresh instance for each
					// element, so elements never share an object.
					LorleMex.Achievement value = null;
					SubItemToken token = ProtoReader.StartSubItem(protoReader);
					LorleMex.Achievement item = Read(value, protoReader);
					ProtoReader.EndSubItem(token, protoReader);
					achievements4.Add(item);
				}
				while (protoReader.TryReadFieldHeader(field));
				continue;
			}
		}
		// A stream with no field 1 entries still returns an empty Achievements object, never null.
		if (achievements == null)
		{
			LorleMex.Achievements achievements5 = new LorleMex.Achievements();
			ProtoReader.NoteObject(achievements5, protoReader);
			achievements = achievements5;
		}
		return achievements;
	}

	/// <summary>
	/// Writes a FacebookFriend as fields 1 to 14: strings and the Photo bytes as length-delimited
	/// values, all ints as varints. Each value is skipped when it is null or zero, as in the
	/// Achievement Write.
	/// </summary>
	private static void Write(LorleMex.FacebookFriend facebookFriend, ProtoWriter protoWriter)
	{
		object obj = facebookFriend;
		if (obj.GetType() != typeof(LorleMex.FacebookFriend))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.FacebookFriend),obj.GetType());
		}
		string fBId = facebookFriend.FBId;
		if (null != fBId)
		{
			WriteFieldHeader(1, 2, protoWriter);
			ProtoWriter.WriteString(fBId,protoWriter);
		}
		string profileId = facebookFriend.ProfileId;
		if (null != profileId)
		{
			WriteFieldHeader(2, 2, protoWriter);
			ProtoWriter.WriteString(profileId,protoWriter);
		}
		string fBName = facebookFriend.FBName;
		if (null != fBName)
		{
			WriteFieldHeader(3, 2, protoWriter);
			ProtoWriter.WriteString(fBName,protoWriter);
		}
		string fBPhotoUrl = facebookFriend.FBPhotoUrl;
		if (null != fBPhotoUrl)
		{
			WriteFieldHeader(4, 2, protoWriter);
			ProtoWriter.WriteString(fBPhotoUrl,protoWriter);
		}
		// WriteInt32 uses plain varint encoding, so a negative value here takes the full ten-byte
		// varint form rather than a zigzag encoding.
		int lastHood = facebookFriend.LastHood;
		if (lastHood != 0)
		{
			WriteFieldHeader(5, 0, protoWriter);
			ProtoWriter.WriteInt32(lastHood,protoWriter);
		}
		int lastHoodPerformance = facebookFriend.LastHoodPerformance;
		if (lastHoodPerformance != 0)
		{
			WriteFieldHeader(6, 0, protoWriter);
			ProtoWriter.WriteInt32(lastHoodPerformance,protoWriter);
		}
		int lastGarage = facebookFriend.LastGarage;
		if (lastGarage != 0)
		{
			WriteFieldHeader(7, 0, protoWriter);
			ProtoWriter.WriteInt32(lastGarage,protoWriter);
		}
		int lastGaragePerformance = facebookFriend.LastGaragePerformance;
		if (lastGaragePerformance != 0)
		{
			WriteFieldHeader(8, 0, protoWriter);
			ProtoWriter.WriteInt32(lastGaragePerformance,protoWriter);
		}
		int lastGame = facebookFriend.LastGame;
		if (lastGame != 0)
		{
			WriteFieldHeader(9, 0, protoWriter);
			ProtoWriter.WriteInt32(lastGame,protoWriter);
		}
		int lastGamePerformance = facebookFriend.LastGamePerformance;
		if (lastGamePerformance != 0)
		{
			WriteFieldHeader(10, 0, protoWriter);
			ProtoWriter.WriteInt32(lastGamePerformance,protoWriter);
		}
		int totalPerformance = facebookFriend.TotalPerformance;
		if (totalPerformance != 0)
		{
			WriteFieldHeader(11, 0, protoWriter);
			ProtoWriter.WriteInt32(totalPerformance,protoWriter);
		}
		// Photo is sent as raw bytes in field 12; its width and height follow as separate fields
		// 13 and 14 and are not checked against the array length.
		byte[] photo = facebookFriend.Photo;
		if (null != photo)
		{
			WriteFieldHeader(12, 2, protoWriter);
			ProtoWriter.WriteBytes(photo,protoWriter);
		}
		int photoWidth = facebookFriend.photoWidth;
		if (photoWidth != 0)
		{
			WriteFieldHeader(13, 0, protoWriter);
			ProtoWriter.WriteInt32(photoWidth,protoWriter);
		}
		int photoHeight = facebookFriend.photoHeight;
		if (photoHeight != 0)
		{
			WriteFieldHeader(14, 0, protoWriter);
			ProtoWriter.WriteInt32(photoHeight,protoWriter);
		}
	}

	/// <summary>
	/// Fills a FacebookFriend, creating and registering it with NoteObject on the first field when
	/// none is passed. Ints and strings replace the current value each time their field appears;
	/// unknown fields are skipped.
	/// </summary>
	private static LorleMex.FacebookFriend Read(LorleMex.FacebookFriend facebookFriend, ProtoReader protoReader)
	{
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			default:
				if (facebookFriend == null)
				{
					LorleMex.FacebookFriend facebookFriend2 = new LorleMex.FacebookFriend();
					ProtoReader.NoteObject(facebookFriend2, protoReader);
					facebookFriend = facebookFriend2;
				}
				protoReader.SkipField();
				continue;
			case 14:
				if (facebookFriend == null)
				{
					LorleMex.FacebookFriend facebookFriend3 = new LorleMex.FacebookFriend();
					ProtoReader.NoteObject(facebookFriend3, protoReader);
					facebookFriend = facebookFriend3;
				}
				facebookFriend.photoHeight = protoReader.ReadInt32();
				continue;
			case 13:
				if (facebookFriend == null)
				{
					LorleMex.FacebookFriend facebookFriend4 = new LorleMex.FacebookFriend();
					ProtoReader.NoteObject(facebookFriend4, protoReader);
					facebookFriend = facebookFriend4;
				}
				facebookFriend.photoWidth = protoReader.ReadInt32();
				continue;
			case 12:
				if (facebookFriend == null)
				{
					LorleMex.FacebookFriend facebookFriend5 = new LorleMex.FacebookFriend();
					ProtoReader.NoteObject(facebookFriend5, protoReader);
					facebookFriend = facebookFriend5;
				}
				{
					LorleMex.FacebookFriend facebookFriend6 = facebookFriend;
					// AppendBytes adds the incoming bytes to the current Photo array instead of
					// replacing it, so an object that already holds a Photo, or a stream with
					// field 12 twice, ends up with the arrays joined end to end.
					byte[] array = ProtoReader.AppendBytes(facebookFriend6.Photo, protoReader);
					if (array != null)
					{
						facebookFriend6.Photo = array;
					}
				}
				continue;
			case 11:
				if (facebookFriend == null)
				{
					LorleMex.FacebookFriend facebookFriend7 = new LorleMex.FacebookFriend();
					ProtoReader.NoteObject(facebookFriend7, protoReader);
					facebookFriend = facebookFriend7;
				}
				facebookFriend.TotalPerformance = protoReader.ReadInt32();
				continue;
			case 10:
				if (facebookFriend == null)
				{
					LorleMex.FacebookFriend facebookFriend8 = new LorleMex.FacebookFriend();
					ProtoReader.NoteObject(facebookFriend8, protoReader);
					facebookFriend = facebookFriend8;
				}
				facebookFriend.LastGamePerformance = protoReader.ReadInt32();
				continue;
			case 9:
				if (facebookFriend == null)
				{
					LorleMex.FacebookFriend facebookFriend9 = new LorleMex.FacebookFriend();
					ProtoReader.NoteObject(facebookFriend9, protoReader);
					facebookFriend = facebookFriend9;
				}
				facebookFriend.LastGame = protoReader.ReadInt32();
				continue;
			case 8:
				if (facebookFriend == null)
				{
					LorleMex.FacebookFriend facebookFriend10 = new LorleMex.FacebookFriend();
					ProtoReader.NoteObject(facebookFriend10, protoReader);
					facebookFriend = facebookFriend10;
				}
				facebookFriend.LastGaragePerformance = protoReader.ReadInt32();
				continue;
			case 7:
				if (facebookFriend == null)
				{
					LorleMex.FacebookFriend facebookFriend11 = new LorleMex.FacebookFriend();
					ProtoReader.NoteObject(facebookFriend11, protoReader);
					facebookFriend = facebookFriend11;
				}
				facebookFriend.LastGarage = protoReader.ReadInt32();
				continue;
			case 6:
				if (facebookFriend == null)
				{
					LorleMex.FacebookFriend facebookFriend12 = new LorleMex.FacebookFriend();
					ProtoReader.NoteObject(facebookFriend12, protoReader);
					facebookFriend = facebookFriend12;
				}
				facebookFriend.LastHoodPerformance = protoReader.ReadInt32();
				continue;
			case 5:
				if (facebookFriend == null)
				{
					LorleMex.FacebookFriend facebookFriend13 = new LorleMex.FacebookFriend();
					ProtoReader.NoteObject(facebookFriend13, protoReader);
					facebookFriend = facebookFriend13;
				}
				facebookFriend.LastHood = protoReader.ReadInt32();
				continue;
			case 4:
				if (facebookFriend == null)
				{
					LorleMex.FacebookFriend facebookFriend14 = new LorleMex.FacebookFriend();
					ProtoReader.NoteObject(facebookFriend14, protoReader);
					facebookFriend = facebookFriend14;
				}
				{
					LorleMex.FacebookFriend facebookFriend15 = facebookFriend;
					string text = protoReader.ReadString();
					if (text != null)
					{
						facebookFriend15.FBPhotoUrl = text;
					}
				}
				continue;
			case 3:
				if (facebookFriend == null)
				{
					LorleMex.FacebookFriend facebookFriend16 = new LorleMex.FacebookFriend();
					ProtoReader.NoteObject(facebookFriend16, protoReader);
					facebookFriend = facebookFriend16;
				}
				{
					LorleMex.FacebookFriend facebookFriend17 = facebookFriend;
					string text2 = protoReader.ReadString();
					if (text2 != null)
					{
						facebookFriend17.FBName = text2;
					}
				}
				continue;
			case 2:
				if (facebookFriend == null)
				{
					LorleMex.FacebookFriend facebookFriend18 = new LorleMex.FacebookFriend();
					ProtoReader.NoteObject(facebookFriend18, protoReader);
					facebookFriend = facebookFriend18;
				}
				{
					LorleMex.FacebookFriend facebookFriend19 = facebookFriend;
					string text3 = protoReader.ReadString();
					if (text3 != null)
					{
						facebookFriend19.ProfileId = text3;
					}
				}
				continue;
			case 1:
				if (facebookFriend == null)
				{
					LorleMex.FacebookFriend facebookFriend20 = new LorleMex.FacebookFriend();
					ProtoReader.NoteObject(facebookFriend20, protoReader);
					facebookFriend = facebookFriend20;
				}
				{
					LorleMex.FacebookFriend facebookFriend21 = facebookFriend;
					string text4 = protoReader.ReadString();
					if (text4 != null)
					{
						facebookFriend21.FBId = text4;
					}
				}
				continue;
			}
		}
		// With no fields in the stream a new, empty FacebookFriend is still returned.
		if (facebookFriend == null)
		{
			LorleMex.FacebookFriend facebookFriend22 = new LorleMex.FacebookFriend();
			ProtoReader.NoteObject(facebookFriend22, protoReader);
			facebookFriend = facebookFriend22;
		}
		return facebookFriend;
	}

	/// <summary>
	/// Writes a GameMode as field 1 with a varint value. Only the values 1 to 10 are written; any
	/// other value, 0 included, goes to ThrowEnumException.
	/// </summary>
	private static void Write(LorleMex.GameMode _gameMode, ProtoWriter protoWriter)
	{
		// The header is written before the value is checked, so an out-of-range value is rejected
		// after field 1's header is already in the output.
		WriteFieldHeader(1, 0, protoWriter);
		int num = (int)_gameMode;
		switch (num)
		{
		case 1:
			ProtoWriter.WriteInt32(1, protoWriter);
			break;
		case 2:
			ProtoWriter.WriteInt32(2, protoWriter);
			break;
		case 3:
			ProtoWriter.WriteInt32(3, protoWriter);
			break;
		case 4:
			ProtoWriter.WriteInt32(4, protoWriter);
			break;
		case 5:
			ProtoWriter.WriteInt32(5, protoWriter);
			break;
		case 6:
			ProtoWriter.WriteInt32(6, protoWriter);
			break;
		case 7:
			ProtoWriter.WriteInt32(7, protoWriter);
			break;
		case 8:
			ProtoWriter.WriteInt32(8, protoWriter);
			break;
		case 9:
			ProtoWriter.WriteInt32(9, protoWriter);
			break;
		case 10:
			ProtoWriter.WriteInt32(10, protoWriter);
			break;
		default:
			ProtoWriter.ThrowEnumException(protoWriter,num);
			break;
		}
	}

	/// <summary>
	/// Reads the varint value of a GameMode; the field header is expected to have been read by the
	/// caller. Only 1 to 10 map to a result, for example 7 gives (GameMode)7, and any other number,
	/// including 0, goes to ThrowEnumException.
	/// </summary>
	private static LorleMex.GameMode Read(LorleMex.GameMode gameMode, ProtoReader protoReader)
	{
		int num = protoReader.ReadInt32();
		int result = 0;
		switch (num)
		{
		default:
			protoReader.ThrowEnumException(typeof(LorleMex.GameMode),num);
			break;
		case 1:
			result = 1;
			break;
		case 2:
			result = 2;
			break;
		case 3:
			result = 3;
			break;
		case 4:
			result = 4;
			break;
		case 5:
			result = 5;
			break;
		case 6:
			result = 6;
			break;
		case 7:
			result = 7;
			break;
		case 8:
			result = 8;
			break;
		case 9:
			result = 9;
			break;
		case 10:
			result = 10;
			break;
		}
		return (LorleMex.GameMode)result;
	}

	/// <summary>
	/// Writes a GameLogic as field 1 with a varint value; only 1 to 14 are accepted and any other
	/// value, 0 included, goes to ThrowEnumException.
	/// </summary>
	private static void Write(LorleMex.GameLogic _gameLogic, ProtoWriter protoWriter)
	{
		int num = (int)_gameLogic;
		WriteFieldHeader(1, 0, protoWriter);
		switch (num)
		{
		case 1:
			ProtoWriter.WriteInt32(1, protoWriter);
			break;
		case 2:
			ProtoWriter.WriteInt32(2, protoWriter);
			break;
		case 3:
			ProtoWriter.WriteInt32(3, protoWriter);
			break;
		case 4:
			ProtoWriter.WriteInt32(4, protoWriter);
			break;
		case 5:
			ProtoWriter.WriteInt32(5, protoWriter);
			break;
		case 6:
			ProtoWriter.WriteInt32(6, protoWriter);
			break;
		case 7:
			ProtoWriter.WriteInt32(7, protoWriter);
			break;
		case 8:
			ProtoWriter.WriteInt32(8, protoWriter);
			break;
		case 9:
			ProtoWriter.WriteInt32(9, protoWriter);
			break;
		case 10:
			ProtoWriter.WriteInt32(10, protoWriter);
			break;
		case 11:
			ProtoWriter.WriteInt32(11, protoWriter);
			break;
		case 12:
			ProtoWriter.WriteInt32(12, protoWriter);
			break;
		case 13:
			ProtoWriter.WriteInt32(13, protoWriter);
			break;
		case 14:
			ProtoWriter.WriteInt32(14, protoWriter);
			break;
		default:
			ProtoWriter.ThrowEnumException(protoWriter,num);
			break;
		}
	}

	/// <summary>
	/// Reads the varint value of a GameLogic, with the field header already consumed. The numbers 1
	/// to 14 map one to one onto the enum; anything else goes to ThrowEnumException.
	/// </summary>
	private static LorleMex.GameLogic Read(LorleMex.GameLogic gameLogic, ProtoReader protoReader)
	{
		int num = protoReader.ReadInt32();
		int result = 0;
		switch (num)
		{
		default:
			protoReader.ThrowEnumException(typeof(LorleMex.GameLogic),num);
			break;
		case 1:
			result = 1;
			break;
		case 2:
			result = 2;
			break;
		case 3:
			result = 3;
			break;
		case 4:
			result = 4;
			break;
		case 5:
			result = 5;
			break;
		case 6:
			result = 6;
			break;
		case 7:
			result = 7;
			break;
		case 8:
			result = 8;
			break;
		case 9:
			result = 9;
			break;
		case 10:
			result = 10;
			break;
		case 11:
			result = 11;
			break;
		case 12:
			result = 12;
			break;
		case 13:
			result = 13;
			break;
		case 14:
			result = 14;
			break;
		}
		return (LorleMex.GameLogic)result;
	}

	/// <summary>
	/// Writes a ProgressRestriction: Type in field 1, Name in field 2 when not null, and Starts in
	/// field 3 when non-zero. As in the other message writers, a subclass instance is rejected.
	/// </summary>
	private static void Write(LorleMex.ProgressRestriction progressRestriction, ProtoWriter protoWriter)
	{
		object obj = progressRestriction;
		if (obj.GetType() != typeof(LorleMex.ProgressRestriction))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.ProgressRestriction),obj.GetType());
		}
		// Type has no default-skip: field 1 is always written, and its value must be 1, 2 or 3, so
		// a ProgressRestriction whose Type is still 0 makes the write fail.
		LorleMex.ProgressRestriction.ProgressType type = progressRestriction.Type;
		WriteFieldHeader(1, 0, protoWriter);
		int num = (int)type;
		switch (num)
		{
		case 1:
			ProtoWriter.WriteInt32(1, protoWriter);
			break;
		case 2:
			ProtoWriter.WriteInt32(2, protoWriter);
			break;
		case 3:
			ProtoWriter.WriteInt32(3, protoWriter);
			break;
		default:
			ProtoWriter.ThrowEnumException(protoWriter,num);
			break;
		}
		string name = progressRestriction.Name;
		if (null != name)
		{
			WriteFieldHeader(2, 2, protoWriter);
			ProtoWriter.WriteString(name,protoWriter);
		}
		// Starts is a varint written only when non-zero; for example, Starts = 0 leaves field 3
		// out and the reader keeps the object's current value.
		int starts = progressRestriction.Starts;
		if (starts != 0)
		{
			WriteFieldHeader(3, 0, protoWriter);
			ProtoWriter.WriteInt32(starts,protoWriter);
		}
	}

	/// <summary>
	/// Fills a ProgressRestriction, creating and registering it on the first field when none is
	/// passed. Field 1 is decoded with the same mapping as the ProgressType Read below; fields 2
	/// and 3 set Name and Starts, and unknown fields are skipped.
	/// </summary>
	private static LorleMex.ProgressRestriction Read(LorleMex.ProgressRestriction progressRestriction, ProtoReader protoReader)
	{
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			default:
				if (progressRestriction == null)
				{
					LorleMex.ProgressRestriction progressRestriction2 = new LorleMex.ProgressRestriction();
					ProtoReader.NoteObject(progressRestriction2, protoReader);
					progressRestriction = progressRestriction2;
				}
				protoReader.SkipField();
				continue;
			case 3:
				if (progressRestriction == null)
				{
					LorleMex.ProgressRestriction progressRestriction3 = new LorleMex.ProgressRestriction();
					ProtoReader.NoteObject(progressRestriction3, protoReader);
					progressRestriction = progressRestriction3;
				}
				progressRestriction.Starts = protoReader.ReadInt32();
				continue;
			case 2:
				if (progressRestriction == null)
				{
					LorleMex.ProgressRestriction progressRestriction4 = new LorleMex.ProgressRestriction();
					ProtoReader.NoteObject(progressRestriction4, protoReader);
					progressRestriction = progressRestriction4;
				}
				{
					LorleMex.ProgressRestriction progressRestriction5 = progressRestriction;
					string text = protoReader.ReadString();
					if (text != null)
					{
						progressRestriction5.Name = text;
					}
				}
				continue;
			case 1:
				if (progressRestriction == null)
				{
					LorleMex.ProgressRestriction progressRestriction6 = new LorleMex.ProgressRestriction();
					ProtoReader.NoteObject(progressRestriction6, protoReader);
					progressRestriction = progressRestriction6;
				}
				{
					LorleMex.ProgressRestriction progressRestriction7 = progressRestriction;
					int num2 = protoReader.ReadInt32();
					int num3 = 0;
					// The same range check as in the Write: 1, 2 and 3 map to ProgressType and any
					// other number goes to ThrowEnumException.
					switch (num2)
					{
					default:
						protoReader.ThrowEnumException(typeof(LorleMex.ProgressRestriction.ProgressType),num2);
						break;
					case 1:
						num3 = 1;
						break;
					case 2:
						num3 = 2;
						break;
					case 3:
						num3 = 3;
						break;
					}
					progressRestriction7.Type = (LorleMex.ProgressRestriction.ProgressType)num3;
				}
				continue;
			}
		}
		if (progressRestriction == null)
		{
			LorleMex.ProgressRestriction progressRestriction8 = new LorleMex.ProgressRestriction();
			ProtoReader.NoteObject(progressRestriction8, protoReader);
			progressRestriction = progressRestriction8;
		}
		return progressRestriction;
	}

	/// <summary>
	/// Writes a ProgressType on its own as field 1 with a varint value, accepting only 1 to 3.
	/// </summary>
	private static void Write(LorleMex.ProgressRestriction.ProgressType _progressType, ProtoWriter protoWriter)
	{
		int num = (int)_progressType;
		WriteFieldHeader(1, 0, protoWriter);
		switch (num)
		{
		case 1:
			ProtoWriter.WriteInt32(1, protoWriter);
			break;
		case 2:
			ProtoWriter.WriteInt32(2, protoWriter);
			break;
		case 3:
			ProtoWriter.WriteInt32(3, protoWriter);
			break;
		default:
			ProtoWriter.ThrowEnumException(protoWriter,num);
			break;
		}
	}

	/// <summary>
	/// Reads the varint value of a ProgressType with its header already consumed; 1 to 3 map
	/// directly and any other value, 0 included, goes to ThrowEnumException.
	/// </summary>
	private static LorleMex.ProgressRestriction.ProgressType Read(LorleMex.ProgressRestriction.ProgressType progressType, ProtoReader protoReader)
	{
		int num = protoReader.ReadInt32();
		int result = 0;
		switch (num)
		{
		default:
			protoReader.ThrowEnumException(typeof(LorleMex.ProgressRestriction.ProgressType),num);
			break;
		case 1:
			result = 1;
			break;
		case 2:
			result = 2;
			break;
		case 3:
			result = 3;
			break;
		}
		return (LorleMex.ProgressRestriction.ProgressType)result;
	}
}
