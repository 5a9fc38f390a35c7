/*
 * Converts several game messages to and from the protocol buffer wire format with protobuf-net's
 * ProtoReader and ProtoWriter. Every Read method loops over field headers until ReadFieldHeader
 * returns 0. It dispatches on the field number, creates the target object on first need and
 * registers it with NoteObject, skips unknown fields, and returns a non-null instance. Every Write
 * method first throws on any runtime type it cannot encode, then writes its fields in ascending
 * number order and omits values equal to 0, 0f, false or null. Nested messages are bracketed by a
 * StartSubItem/EndSubItem token pair, and each Start must be matched by its End before the next
 * field. AddPlayer and AddMainPlayer encode inheritance: the subtype travels as nested field 7
 * ahead of the base class fields.
 */
using System;

using ProtoBuf;
using ProtoBuf.Meta;

using PelriVio;
using LorleMex;

public partial class TelvabexSerializer : TypeModel {

	/// <summary>
	/// Fills the passed CreateCar, or a new one if it is null. Fields 1–3 carry the user id and two
	/// indexes, 4–6 the position, and 7–10 four rotation components, all as fixed 32-bit floats.
	/// Fields 11 and 12 are nested Car and DriverItem messages decoded by the matching Read
	/// overloads.
	/// </summary>
	private static PelriVio.CreateCar Read(PelriVio.CreateCar createCar, global::ProtoBuf.ProtoReader protoReader) {
		int expectedField;
		// ReadFieldHeader yields the field number of the next key and 0 at the end of the current
		// sub-item or stream, which is what ends the loop.
		while ((expectedField = protoReader.ReadFieldHeader()) > 0) {

			if (expectedField == 1) {

				// Each branch repeats this lazy creation so the object exists before its first
				// assignment. NoteObject tells the reader about the instance it just built.
				if (createCar == null) {
					createCar = new PelriVio.CreateCar();
					global::ProtoBuf.ProtoReader.NoteObject(createCar, protoReader);
				}

				// The value is assigned only when ReadString returns non-null, so a null result
				// leaves any existing UserId untouched.
				string nullableString = protoReader.ReadString();
				if ( nullableString != null ) createCar.UserId = nullableString;

			} else if (expectedField == 2) {

				if (createCar == null) {
					createCar = new PelriVio.CreateCar();
					global::ProtoBuf.ProtoReader.NoteObject(createCar, protoReader);
				}

				// Reads a varint-encoded 32-bit integer, matching the Variant wire type used for
				// int fields elsewhere in this class.
				createCar.CarIndex = protoReader.ReadInt32();

			} else if (expectedField == 3) {

				if (createCar == null) {
					createCar = new PelriVio.CreateCar();
					global::ProtoBuf.ProtoReader.NoteObject(createCar, protoReader);
				}

				createCar.DriverIndex = protoReader.ReadInt32();

			} else if (expectedField == 4) {

				if (createCar == null) {
					createCar = new PelriVio.CreateCar();
					global::ProtoBuf.ProtoReader.NoteObject(createCar, protoReader);
				}

				// Reads 4 little-endian bytes of the Fixed32 wire type as an IEEE single.
				createCar.PositionX = protoReader.ReadSingle();

			} else if (expectedField == 5) {

				if (createCar == null) {
					createCar = new PelriVio.CreateCar();
					global::ProtoBuf.ProtoReader.NoteObject(createCar, protoReader);
				}

				createCar.PositionY = protoReader.ReadSingle();

			} else if (expectedField == 6) {

				if (createCar == null) {
					createCar = new PelriVio.CreateCar();
					global::ProtoBuf.ProtoReader.NoteObject(createCar, protoReader);
				}

				createCar.PositionZ = protoReader.ReadSingle();

			} else if (expectedField == 7) {

				if (createCar == null) {
					createCar = new PelriVio.CreateCar();
					global::ProtoBuf.ProtoReader.NoteObject(createCar, protoReader);
				}

				createCar.RotationX = protoReader.ReadSingle();

			} else if (expectedField == 8) {

				if (createCar == null) {
					createCar = new PelriVio.CreateCar();
					global::ProtoBuf.ProtoReader.NoteObject(createCar, protoReader);
				}

				createCar.RotationY = protoReader.ReadSingle();

			} else if (expectedField == 9) {

				if (createCar == null) {
					createCar = new PelriVio.CreateCar();
					global::ProtoBuf.ProtoReader.NoteObject(createCar, protoReader);
				}

				createCar.RotationZ = protoReader.ReadSingle();

			} else if (expectedField == 10) {

				if (createCar == null) {
					createCar = new PelriVio.CreateCar();
					global::ProtoBuf.ProtoReader.NoteObject(createCar, protoReader);
				}

				createCar.RotationW = protoReader.ReadSingle();

			} else if (expectedField == 11) {

				if (createCar == null) {
					createCar = new PelriVio.CreateCar();
					global::ProtoBuf.ProtoReader.NoteObject(createCar, protoReader);
				}

				// The current CarProperty is passed in so an existing Car is filled in place
				// rather than discarded. StartSubItem confines the nested read to the
				// length-prefixed payload, and EndSubItem must follow before the outer loop
				// resumes.
				PelriVio.CreateCar objValue1 = createCar;
				LorleMex.Car car = objValue1.CarProperty;
				SubItemToken token1 = ProtoReader.StartSubItem( protoReader );
				
				LorleMex.Car nullableValue1 = TelvabexSerializer.Read(car, protoReader);
				ProtoReader.EndSubItem( token1, protoReader );
				// A null result keeps the previous CarProperty instead of clearing it.
				if ( nullableValue1 != null ) { objValue1.CarProperty = nullableValue1; }

			} else if (expectedField == 12) {

				if (createCar == null) {
					createCar = new PelriVio.CreateCar();
					global::ProtoBuf.ProtoReader.NoteObject(createCar, protoReader);
				}

				PelriVio.CreateCar objValue2 = createCar;
				// Same pattern as field 11, with DriverProperty filled in place inside its own
				// sub-item bounds.
				LorleMex.DriverItem driverItem = objValue2.DriverProperty;
				SubItemToken token2 = ProtoReader.StartSubItem( protoReader );
				
				LorleMex.DriverItem nullableValue2 = TelvabexSerializer.Read(driverItem, protoReader);
				ProtoReader.EndSubItem( token2, protoReader );
				if ( nullableValue2 != null ) { objValue2.DriverProperty = nullableValue2; }

			} else {

				// Unknown field numbers still force creation of the object. SkipField then
				// discards the value by its wire type, so a message containing extra fields still
				// decodes.
				if (createCar == null) {
					createCar = new PelriVio.CreateCar();
					global::ProtoBuf.ProtoReader.NoteObject(createCar, protoReader);
				}

				protoReader.SkipField();

			}
		}

		// A message with no fields at all reaches here with a null argument, and still yields a
		// fresh registered instance, so callers never receive null.
		if (createCar == null) {
			createCar = new PelriVio.CreateCar();
			global::ProtoBuf.ProtoReader.NoteObject(createCar, protoReader);
		}
		return createCar;
	}

	/// <summary>
	/// Rejects any subclass of CollectCone via ThrowUnexpectedSubtype, because this writer has no
	/// subtype field to encode one.
	/// </summary>
	private static void Write(PelriVio.CollectCone collectCone, global::ProtoBuf.ProtoWriter protoWriter) {
		if ( collectCone.GetType() != typeof(PelriVio.CollectCone) ) 
			global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype( typeof(PelriVio.CollectCone), collectCone.GetType() );
		int nullableValue1 = collectCone.UserId;
		// A zero value is not written at all. For example, UserId 0 and CarIndex 3 produce only
		// key 0x10 ((2 << 3) | 0) followed by the varint byte 3.
		if (nullableValue1 != 0) {
			WriteFieldHeader(1, WireType.Variant, protoWriter);
			ProtoWriter.WriteInt32(nullableValue1, protoWriter);
		}

		int nullableValue2 = collectCone.CarIndex;
		if (nullableValue2 != 0) {
			WriteFieldHeader(2, WireType.Variant, protoWriter);
			ProtoWriter.WriteInt32(nullableValue2, protoWriter);
		}
	}

	/// <summary>
	/// Mirror of the Write above: field 1 sets UserId and field 2 sets CarIndex, both as varints.
	/// </summary>
	private static PelriVio.CollectCone Read(PelriVio.CollectCone collectCone, global::ProtoBuf.ProtoReader protoReader) {
		int expectedField;
		while ((expectedField = protoReader.ReadFieldHeader()) > 0) {

			if (expectedField == 1) {

				if (collectCone == null) {
					collectCone = new PelriVio.CollectCone();
					global::ProtoBuf.ProtoReader.NoteObject(collectCone, protoReader);
				}

				collectCone.UserId = protoReader.ReadInt32();

			} else if (expectedField == 2) {

				if (collectCone == null) {
					collectCone = new PelriVio.CollectCone();
					global::ProtoBuf.ProtoReader.NoteObject(collectCone, protoReader);
				}

				collectCone.CarIndex = protoReader.ReadInt32();

			} else {

				if (collectCone == null) {
					collectCone = new PelriVio.CollectCone();
					global::ProtoBuf.ProtoReader.NoteObject(collectCone, protoReader);
				}

				protoReader.SkipField();

			}
		}

		if (collectCone == null) {
			collectCone = new PelriVio.CollectCone();
			global::ProtoBuf.ProtoReader.NoteObject(collectCone, protoReader);
		}
		return collectCone;
	}

	/// <summary>
	/// Writes up to 13 fields. UserIndex is a byte sent as a varint, CarIndex is an int, and fields
	/// 3–13 are floats sent as Fixed32, 4 bytes each. A sample whose only non-zero value is
	/// Throttle = 0.5 encodes as key 0x5D ((11 &lt;&lt; 3) | 5) plus 4 bytes, 5 bytes in total.
	/// </summary>
	private static void Write(PelriVio.AddSample addSample, global::ProtoBuf.ProtoWriter protoWriter) {
		if ( addSample.GetType() != typeof(PelriVio.AddSample) ) 
			global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype( typeof(PelriVio.AddSample), addSample.GetType() );
		byte nullableValue3 = addSample.UserIndex;
		if (nullableValue3 != 0) {
			WriteFieldHeader(1, WireType.Variant, protoWriter);
			ProtoWriter.WriteByte(nullableValue3, protoWriter);
		}

		int nullableValue4 = addSample.CarIndex;
		if (nullableValue4 != 0) {
			WriteFieldHeader(2, WireType.Variant, protoWriter);
			ProtoWriter.WriteInt32(nullableValue4, protoWriter);
		}

		float nullableValue5 = addSample.PositionX;
		// With != 0f, negative zero compares equal to zero and is omitted, while NaN compares
		// unequal and is written.
		if (nullableValue5 != 0f) {
			WriteFieldHeader(3, WireType.Fixed32, protoWriter);
			ProtoWriter.WriteSingle(nullableValue5, protoWriter);
		}

		float nullableValue6 = addSample.PositionY;
		if (nullableValue6 != 0f) {
			WriteFieldHeader(4, WireType.Fixed32, protoWriter);
			ProtoWriter.WriteSingle(nullableValue6, protoWriter);
		}

		float nullableValue7 = addSample.PositionZ;
		if (nullableValue7 != 0f) {
			WriteFieldHeader(5, WireType.Fixed32, protoWriter);
			ProtoWriter.WriteSingle(nullableValue7, protoWriter);
		}

		float nullableValue8 = addSample.RotationX;
		if (nullableValue8 != 0f) {
			WriteFieldHeader(6, WireType.Fixed32, protoWriter);
			ProtoWriter.WriteSingle(nullableValue8, protoWriter);
		}

		float nullableValue9 = addSample.RotationY;
		if (nullableValue9 != 0f) {
			WriteFieldHeader(7, WireType.Fixed32, protoWriter);
			ProtoWriter.WriteSingle(nullableValue9, protoWriter);
		}

		float nullableValue10 = addSample.RotationZ;
		if (nullableValue10 != 0f) {
			WriteFieldHeader(8, WireType.Fixed32, protoWriter);
			ProtoWriter.WriteSingle(nullableValue10, protoWriter);
		}

		float nullableValue11 = addSample.RotationW;
		if (nullableValue11 != 0f) {
			WriteFieldHeader(9, WireType.Fixed32, protoWriter);
			ProtoWriter.WriteSingle(nullableValue11, protoWriter);
		}

		float nullableValue12 = addSample.Steering;
		if (nullableValue12 != 0f) {
			WriteFieldHeader(10, WireType.Fixed32, protoWriter);
			ProtoWriter.WriteSingle(nullableValue12, protoWriter);
		}

		float nullableValue13 = addSample.Throttle;
		if (nullableValue13 != 0f) {
			WriteFieldHeader(11, WireType.Fixed32, protoWriter);
			ProtoWriter.WriteSingle(nullableValue13, protoWriter);
		}

		float nullableValue14 = addSample.Brake;
		if (nullableValue14 != 0f) {
			WriteFieldHeader(12, WireType.Fixed32, protoWriter);
			ProtoWriter.WriteSingle(nullableValue14, protoWriter);
		}

		float nullableValue15 = addSample.HandBreak;
		if (nullableValue15 != 0f) {
			WriteFieldHeader(13, WireType.Fixed32, protoWriter);
			ProtoWriter.WriteSingle(nullableValue15, protoWriter);
		}
	}

	/// <summary>
	/// Mirror of the AddSample writer: field numbers 1–13 map to the same properties and the same
	/// read calls as the writer's write calls.
	/// </summary>
	private static PelriVio.AddSample Read(PelriVio.AddSample addSample, global::ProtoBuf.ProtoReader protoReader) {
		int expectedField;
		while ((expectedField = protoReader.ReadFieldHeader()) > 0) {

			if (expectedField == 1) {

				if (addSample == null) {
					addSample = new PelriVio.AddSample();
					global::ProtoBuf.ProtoReader.NoteObject(addSample, protoReader);
				}

				// ReadByte pairs with the writer's WriteByte for the field 1 index.
				addSample.UserIndex = protoReader.ReadByte();

			} else if (expectedField == 2) {

				if (addSample == null) {
					addSample = new PelriVio.AddSample();
					global::ProtoBuf.ProtoReader.NoteObject(addSample, protoReader);
				}

				addSample.CarIndex = protoReader.ReadInt32();

			} else if (expectedField == 3) {

				if (addSample == null) {
					addSample = new PelriVio.AddSample();
					global::ProtoBuf.ProtoReader.NoteObject(addSample, protoReader);
				}

				addSample.PositionX = protoReader.ReadSingle();

			} else if (expectedField == 4) {

				if (addSample == null) {
					addSample = new PelriVio.AddSample();
					global::ProtoBuf.ProtoReader.NoteObject(addSample, protoReader);
				}

				addSample.PositionY = protoReader.ReadSingle();

			} else if (expectedField == 5) {

				if (addSample == null) {
					addSample = new PelriVio.AddSample();
					global::ProtoBuf.ProtoReader.NoteObject(addSample, protoReader);
				}

				addSample.PositionZ = protoReader.ReadSingle();

			} else if (expectedField == 6) {

				if (addSample == null) {
					addSample = new PelriVio.AddSample();
					global::ProtoBuf.ProtoReader.NoteObject(addSample, protoReader);
				}

				addSample.RotationX = protoReader.ReadSingle();

			} else if (expectedField == 7) {

				if (addSample == null) {
					addSample = new PelriVio.AddSample();
					global::ProtoBuf.ProtoReader.NoteObject(addSample, protoReader);
				}

				addSample.RotationY = protoReader.ReadSingle();

			} else if (expectedField == 8) {

				if (addSample == null) {
					addSample = new PelriVio.AddSample();
					global::ProtoBuf.ProtoReader.NoteObject(addSample, protoReader);
				}

				addSample.RotationZ = protoReader.ReadSingle();

			} else if (expectedField == 9) {

				if (addSample == null) {
					addSample = new PelriVio.AddSample();
					global::ProtoBuf.ProtoReader.NoteObject(addSample, protoReader);
				}

				addSample.RotationW = protoReader.ReadSingle();

			} else if (expectedField == 10) {

				if (addSample == null) {
					addSample = new PelriVio.AddSample();
					global::ProtoBuf.ProtoReader.NoteObject(addSample, protoReader);
				}

				addSample.Steering = protoReader.ReadSingle();

			} else if (expectedField == 11) {

				if (addSample == null) {
					addSample = new PelriVio.AddSample();
					global::ProtoBuf.ProtoReader.NoteObject(addSample, protoReader);
				}

				addSample.Throttle = protoReader.ReadSingle();

			} else if (expectedField == 12) {

				if (addSample == null) {
					addSample = new PelriVio.AddSample();
					global::ProtoBuf.ProtoReader.NoteObject(addSample, protoReader);
				}

				addSample.Brake = protoReader.ReadSingle();

			} else if (expectedField == 13) {

				if (addSample == null) {
					addSample = new PelriVio.AddSample();
					global::ProtoBuf.ProtoReader.NoteObject(addSample, protoReader);
				}

				addSample.HandBreak = protoReader.ReadSingle();

			} else {

				if (addSample == null) {
					addSample = new PelriVio.AddSample();
					global::ProtoBuf.ProtoReader.NoteObject(addSample, protoReader);
				}

				protoReader.SkipField();

			}
		}

		if (addSample == null) {
			addSample = new PelriVio.AddSample();
			global::ProtoBuf.ProtoReader.NoteObject(addSample, protoReader);
		}
		return addSample;
	}

	/// <summary>
	/// Handles one known subclass. An AddMainPlayer first has its own data written as a nested
	/// message in field 7, and then the AddPlayer base fields follow at this level. Any other
	/// subclass throws.
	/// </summary>
	private static void Write(PelriVio.AddPlayer addPlayer, global::ProtoBuf.ProtoWriter protoWriter) {
		PelriVio.AddMainPlayer subType1 = addPlayer as PelriVio.AddMainPlayer;
		if ( subType1 != null ) {
			WriteFieldHeader( 7, WireType.String, protoWriter );

			SubItemToken token1 = ProtoWriter.StartSubItem( null, protoWriter );
			TelvabexSerializer.Write( subType1, protoWriter );
			ProtoWriter.EndSubItem( token1, protoWriter );
		} else if ( addPlayer.GetType() != typeof(PelriVio.AddPlayer) ) 
			global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype( typeof(PelriVio.AddPlayer), addPlayer.GetType() );
		// Profile is a nested Snapshot in field 1. When it is null nothing is written, so the
		// reader keeps whatever Profile the instance already has.
		LorleMex.Snapshot profile = addPlayer.Profile;
		if (profile != null) {
			WriteFieldHeader(1, WireType.String, protoWriter);

			// The token returned here must be passed to EndSubItem, which closes the nested
			// Snapshot's length-prefixed payload.
			SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(profile, protoWriter);
			TelvabexSerializer.Write(profile, protoWriter);
			global::ProtoBuf.ProtoWriter.EndSubItem(token, protoWriter);
		}
	}

	/// <summary>
	/// Field 1 fills the Profile, and field 7 switches the result to an AddMainPlayer. Because of
	/// this, the returned object can be of the subtype even when a plain AddPlayer was passed in.
	/// </summary>
	private static PelriVio.AddPlayer Read(PelriVio.AddPlayer addPlayer, global::ProtoBuf.ProtoReader protoReader) {
		int expectedField;
		while ((expectedField = protoReader.ReadFieldHeader()) > 0) {

			if (expectedField == 1) {

				if (addPlayer == null) {
					addPlayer = new PelriVio.AddPlayer();
					global::ProtoBuf.ProtoReader.NoteObject(addPlayer, protoReader);
				}

				// The existing Profile is handed to the Snapshot reader so it is filled in place,
				// and it is replaced only by a non-null result.
				PelriVio.AddPlayer obj = addPlayer;
				LorleMex.Snapshot profile = obj.Profile;
				SubItemToken token = ProtoReader.StartSubItem( protoReader );
				
				LorleMex.Snapshot nullableValue1 = TelvabexSerializer.Read(profile, protoReader);
				ProtoReader.EndSubItem( token, protoReader );
				if ( nullableValue1 != null ) { obj.Profile = nullableValue1; }

			} else if (expectedField == 7) {

				// Handles a plain AddPlayer that already exists, for example because field 1
				// arrived first or the caller passed one in. A new AddMainPlayer is registered and
				// Merge carries the already-read data into it, and that object replaces addPlayer.
				// If addPlayer is already an AddMainPlayer it is reused as is.
				if (addPlayer != null && !( addPlayer is PelriVio.AddMainPlayer)) {
					PelriVio.AddPlayer oldObj = addPlayer;
					PelriVio.AddMainPlayer mainPlayer = new PelriVio.AddMainPlayer();
					global::ProtoBuf.ProtoReader.NoteObject(mainPlayer, protoReader);
					addPlayer = (PelriVio.AddPlayer)ProtoReader.Merge( protoReader, oldObj, mainPlayer );
				}
				// When addPlayer is still null, newObj is null here and the nested Read creates
				// the AddMainPlayer itself.
				PelriVio.AddMainPlayer newObj = addPlayer as PelriVio.AddMainPlayer;
				SubItemToken token = ProtoReader.StartSubItem( protoReader );
				
				// The subtype instance becomes addPlayer, so any later field 1 fills the Profile
				// of that same AddMainPlayer.
				addPlayer = TelvabexSerializer.Read(newObj, protoReader);
				ProtoReader.EndSubItem( token, protoReader );

			} else {

				// Unknown fields are skipped after making sure an AddPlayer exists.
				if (addPlayer == null) {
					addPlayer = new PelriVio.AddPlayer();
					global::ProtoBuf.ProtoReader.NoteObject(addPlayer, protoReader);
				}

				protoReader.SkipField();

			}
		}

		// An empty message returns a new plain AddPlayer, never the subtype.
		if (addPlayer == null) {
			addPlayer = new PelriVio.AddPlayer();
			global::ProtoBuf.ProtoReader.NoteObject(addPlayer, protoReader);
		}
		return addPlayer;
	}

	/// <summary>
	/// AddMainPlayer has no fields of its own, so after the exact-type check nothing is written.
	/// The field 7 wrapper is therefore empty, and its presence alone marks the subtype.
	/// </summary>
	private static void Write(PelriVio.AddMainPlayer addMainPlayer, global::ProtoBuf.ProtoWriter protoWriter) {
		if ( addMainPlayer.GetType() != typeof(PelriVio.AddMainPlayer) ) 
			global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype( typeof(PelriVio.AddMainPlayer), addMainPlayer.GetType() );
	}

	/// <summary>
	/// Every field found inside the field 7 wrapper is skipped. The loop only guarantees that an
	/// AddMainPlayer instance exists.
	/// </summary>
	private static PelriVio.AddMainPlayer Read(PelriVio.AddMainPlayer addMainPlayer, global::ProtoBuf.ProtoReader protoReader) {
		while (protoReader.ReadFieldHeader() > 0) {

			if (addMainPlayer == null) {
				addMainPlayer = new PelriVio.AddMainPlayer();
				global::ProtoBuf.ProtoReader.NoteObject(addMainPlayer, protoReader);
			}

			protoReader.SkipField();

		}

		if (addMainPlayer == null) {
			addMainPlayer = new PelriVio.AddMainPlayer();
			global::ProtoBuf.ProtoReader.NoteObject(addMainPlayer, protoReader);
		}
		return addMainPlayer;
	}

	/// <summary>
	/// Writes UserId as length-delimited string field 1 and omits it when null.
	/// </summary>
	private static void Write(PelriVio.RemovePlayer removePlayer, global::ProtoBuf.ProtoWriter protoWriter) {
		if ( removePlayer.GetType() != typeof(PelriVio.RemovePlayer) ) 
			global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype( typeof(PelriVio.RemovePlayer), removePlayer.GetType() );
		string nullableValue16 = removePlayer.UserId;
		if (nullableValue16 != null) {
			WriteFieldHeader(1, WireType.String, protoWriter);
			ProtoWriter.WriteString(nullableValue16, protoWriter);
		}
	}

	/// <summary>
	/// Field 1 sets UserId when ReadString returns non-null, and every other field is skipped.
	/// </summary>
	private static PelriVio.RemovePlayer Read(PelriVio.RemovePlayer removePlayer, global::ProtoBuf.ProtoReader protoReader) {
		int expectedField;
		while ((expectedField = protoReader.ReadFieldHeader()) > 0) {

			if (expectedField == 1) {

				if (removePlayer == null) {
					removePlayer = new PelriVio.RemovePlayer();
					global::ProtoBuf.ProtoReader.NoteObject(removePlayer, protoReader);
				}

				string nullableString = protoReader.ReadString();
				if ( nullableString != null ) removePlayer.UserId = nullableString;

			} else {

				if (removePlayer == null) {
					removePlayer = new PelriVio.RemovePlayer();
					global::ProtoBuf.ProtoReader.NoteObject(removePlayer, protoReader);
				}

				protoReader.SkipField();

			}
		}

		if (removePlayer == null) {
			removePlayer = new PelriVio.RemovePlayer();
			global::ProtoBuf.ProtoReader.NoteObject(removePlayer, protoReader);
		}
		return removePlayer;
	}

	/// <summary>
	/// Writes fields 1–12 in order: nested GameProperty, repeated GameAction, Date, MarketID,
	/// UserData, repeated LogScenes, repeated Logs, MatchId, IsRevenge and three further scalars.
	/// </summary>
	private static void Write(PelriVio.GameSession gameSession, global::ProtoBuf.ProtoWriter protoWriter) {
		if ( gameSession.GetType() != typeof(PelriVio.GameSession) ) 
			global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype( typeof(PelriVio.GameSession), gameSession.GetType() );
		LorleMex.GameProperty property = gameSession.property;
		if (property != null) {
			WriteFieldHeader(1, WireType.String, protoWriter);

			SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(property, protoWriter);
			TelvabexSerializer.Write(property, protoWriter);
			global::ProtoBuf.ProtoWriter.EndSubItem(token, protoWriter);
		}

		// Each list element becomes its own field 2 entry with its own sub-item, which is
		// protobuf's repeated-field form. A null list and an empty list both write nothing.
		System.Collections.Generic.List<PelriVio.GameAction> gameActions = gameSession.gameActions;
		if (gameActions != null) {
			System.Collections.Generic.List<PelriVio.GameAction>.Enumerator enumerator = gameActions.GetEnumerator();
			try {
				while (enumerator.MoveNext()) {
					PelriVio.GameAction gameAction = enumerator.Current;
					WriteFieldHeader(2, WireType.String, protoWriter);

					SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(gameAction, protoWriter);
					TelvabexSerializer.Write(gameAction, protoWriter);
					global::ProtoBuf.ProtoWriter.EndSubItem(token, protoWriter);
				}
			}
			finally {
				// The enumerator is disposed in finally so it is released even if writing an
				// element throws.
				enumerator.Dispose();
			}
		}

		// Unlike the other fields, Date is written unconditionally, including default(DateTime).
		// BclHelpers.WriteDateTime encodes it as protobuf-net's nested BCL form, hence the String
		// (length-delimited) wire type.
		System.DateTime date = gameSession.Date;
		WriteFieldHeader(3, WireType.String, protoWriter);
		BclHelpers.WriteDateTime(date, protoWriter);
		// A MarketID of 0 is omitted.
		int marketID = gameSession.MarketID;
		if (marketID != 0) {
			WriteFieldHeader(4, WireType.Variant, protoWriter);
			ProtoWriter.WriteInt32(marketID, protoWriter);
		}

		string userData = gameSession.UserData;
		if (userData != null) {
			WriteFieldHeader(5, WireType.String, protoWriter);
			ProtoWriter.WriteString(userData, protoWriter);
		}

		// Each non-null entry becomes a separate field 6 string, and null entries are dropped. For
		// example, {"a", null, "b"} writes two entries, so a reader gets a two-element array.
		string[] logScenes = gameSession.LogScenes;
		if (logScenes != null) {
			string[] array = logScenes;
			foreach ( string nullableValue17 in array ) {
				if (nullableValue17 != null) {
					WriteFieldHeader(6, WireType.String, protoWriter);
					ProtoWriter.WriteString(nullableValue17, protoWriter);
				}
			}
		}

		// Each log is written as a separate nested field 7 sub-item, in list order.
		System.Collections.Generic.List<InGameLog.Log> logs = gameSession.Logs;
		if (logs != null) {
			System.Collections.Generic.List<InGameLog.Log>.Enumerator enumerator2 = logs.GetEnumerator();
			try {
				while (enumerator2.MoveNext()) {
					InGameLog.Log log = enumerator2.Current;
					WriteFieldHeader(7, WireType.String, protoWriter);

					SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(log, protoWriter);
					TelvabexSerializer.Write(log, protoWriter);
					global::ProtoBuf.ProtoWriter.EndSubItem(token, protoWriter);
				}
			}
			finally {
				enumerator2.Dispose();
			}
		}

		int matchId = gameSession.MatchId;
		if (matchId != 0) {
			WriteFieldHeader(8, WireType.Variant, protoWriter);
			ProtoWriter.WriteInt32(matchId, protoWriter);
		}

		// A boolean is written only when true, so false is never on the wire.
		bool isRevenge = gameSession.IsRevenge;
		if (isRevenge) {
			WriteFieldHeader(9, WireType.Variant, protoWriter);
			ProtoWriter.WriteBoolean(isRevenge, protoWriter);
		}

		// Fields 10 and 11 are strings and are omitted when null.
		string viewer = gameSession.Viewer;
		if (viewer != null) {
			WriteFieldHeader(10, WireType.String, protoWriter);
			ProtoWriter.WriteString(viewer, protoWriter);
		}

		string attacker = gameSession.Attacker;
		if (attacker != null) {
			WriteFieldHeader(11, WireType.String, protoWriter);
			ProtoWriter.WriteString(attacker, protoWriter);
		}

		// Field 12 is a varint and is omitted when zero, like MatchId in field 8.
		int revengeOfMatch = gameSession.RevengeOfMatch;
		if (revengeOfMatch != 0) {
			WriteFieldHeader(12, WireType.Variant, protoWriter);
			ProtoWriter.WriteInt32(revengeOfMatch, protoWriter);
		}
	}
}
