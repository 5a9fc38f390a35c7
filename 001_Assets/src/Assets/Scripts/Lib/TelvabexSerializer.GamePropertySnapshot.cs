using System;

using ProtoBuf;
using ProtoBuf.Meta;

public partial class TelvabexSerializer : TypeModel
{
	/// <summary>
	/// Writes a V0 snapshot as field 1, a length-prefixed nested message. An exact base instance
	/// writes nothing, and any other subtype throws.
	/// </summary>
	private static void Write(LorleMex.GamePropertySnapshot gamePropertySnapshot, ProtoWriter protoWriter)
	{
		{
			var gamePropertySnapshotV0 = gamePropertySnapshot as LorleMex.GamePropertySnapshotV0;
			if (gamePropertySnapshotV0 != null)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
				var token = ProtoWriter.StartSubItem(null, protoWriter);
				Write(gamePropertySnapshotV0, protoWriter);
				ProtoWriter.EndSubItem(token, protoWriter);
				return;
			}
		}
		{
			// Only the base type itself may reach here without output, because it carries no
			// fields of its own.
			if (gamePropertySnapshot.GetType() != typeof(LorleMex.GamePropertySnapshot))
				TypeModel.ThrowUnexpectedSubtype(typeof(LorleMex.GamePropertySnapshot), gamePropertySnapshot.GetType());
		}
	}

	private static LorleMex.GamePropertySnapshot Read(LorleMex.GamePropertySnapshot gamePropertySnapshot, ProtoReader protoReader)
	{
		int field;
		while ((field = protoReader.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			default:
				// An unknown field with no instance to attach to throws, since the base type
				// cannot be created here.
				if (gamePropertySnapshot == null)
				{
					TypeModel.ThrowCannotCreateInstance(typeof(LorleMex.GamePropertySnapshot));
					gamePropertySnapshot = null;
				}
				protoReader.SkipField();
			break;
			case 1:
			{
				// When an existing non-V0 instance is passed, it is swapped for a new V0 instance,
				// with the old one merged into it. When null is passed, null goes on to the V0
				// overload.
				if (gamePropertySnapshot != null && (gamePropertySnapshot as LorleMex.GamePropertySnapshotV0) == null)
				{
					var subtypeInstance = new LorleMex.GamePropertySnapshotV0();
					ProtoReader.NoteObject(subtypeInstance, protoReader);
					gamePropertySnapshot = (LorleMex.GamePropertySnapshot)ProtoReader.Merge(protoReader, gamePropertySnapshot, subtypeInstance);
				}
				var gamePropertySnapshotV0 = (LorleMex.GamePropertySnapshotV0)gamePropertySnapshot;
				var token = ProtoReader.StartSubItem(protoReader);
				gamePropertySnapshot = Read(gamePropertySnapshotV0, protoReader);
				ProtoReader.EndSubItem(token, protoReader);
			}
			break;
			}
		}
		// An empty stream read without a passed instance throws instead of returning null.
		if (gamePropertySnapshot == null)
		{
			TypeModel.ThrowCannotCreateInstance(typeof(LorleMex.GamePropertySnapshot));
			gamePropertySnapshot = null;
		}
		return gamePropertySnapshot;
	}
}
