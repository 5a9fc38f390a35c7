/*
 * Keeps a log of numbered actions in a seekable stream. The stream holds a header of four ints
 * (magic, last id, data length, table size), then a table that maps each action id to its record's
 * offset in the data area, then the serialized records. The constructor loads that header; when
 * the magic is missing, it scans the stream as bare records and rewrites it with a header in
 * front. Push appends records, and Get and Next find them through the in-memory table; the two
 * Remove methods rewrite the whole stream. Push and SnapshotID change the header and table only in
 * memory, and Dispose writes them back.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace LorleMex
{
	public class ActionStream : IDisposable
	{
		public class Action
		{
			public int    ID;
			public int    Revision; // to update data files in case client is old
			public string Class;
			public string Payload;
			public double Stamp;

			public Action()
			{
			}

			/// <summary>
			/// True when the class and payload match the diff action's type and data; ID, Revision
			/// and Stamp are not compared.
			/// </summary>
			public bool EqualsToDiffAction(Wizard.Diff.Action a)
			{
				return Class == a.type && Payload == a.data;
			}
		}

		/// <summary>
		/// The table size is kept a multiple of this; one page of ints gives a 16400-byte header
		/// (4096*4+16).
		/// </summary>
		private const int PAGE = 4096;
		private const int MAGIC = 0x49465741;

		// 'magic'
		// 'last-id' - last registered action id upto now
		// 'tail-offset' - offset to first unregistered data (to avoid bugs when aborted writing)
		// 'table-size'
		// 'action-positions' - PAGE x int's
		// 'action-datas' - $tail-offset$ x byte

		private bool             rewrite_;
		/// <summary>
		/// The highest id issued; Get and Next never read table entries above it, so truncating
		/// only has to lower it.
		/// </summary>
		private int              lastId_;
		private int[]            table_;
		/// <summary>
		/// Absolute position where record data starts: 16 header bytes plus 4 per table slot. Table
		/// entries and tail_ are relative to it.
		/// </summary>
		private int              dataOffset_;
		/// <summary>
		/// Byte length of the record data, measured from dataOffset_; Push writes the next record
		/// there.
		/// </summary>
		private int              tail_;
		private Stream           s_;
		private NoCloseWriter    sw_;
		private NoCloseReader    sr_;

		/// <summary>
		/// Streams wrapped by any live instance; a second instance on the same stream is rejected
		/// until Dispose removes it.
		/// </summary>
		static private List<Stream> streams_ = new List<Stream>();

		public ActionStream(Stream stream)
		{
			lock (streams_)
			{
				if (streams_.Contains(stream))
					throw new Exception("Double opening for the same stream!!!");
				streams_.Add(stream);
			}

			tail_ = 0;
			lastId_ = 0;
			s_ = stream;
			s_.Position = 0;

			int magic = 0;
			using(NoCloseReader r = new NoCloseReader(s_))
			{
				try
				{
					magic = r.ReadInt32();
					if (magic == MAGIC)
					{
						lastId_ = r.ReadInt32();
						tail_ = r.ReadInt32();
						int table_size = r.ReadInt32();
						table_ = new int[table_size];
						// Four header ints take 16 bytes, then 4 bytes per table slot.
						dataOffset_ = table_size * 4 + 16;
						for (int i = 0; i < table_size; i++)
							table_[i] = r.ReadInt32();
					}
				}
				catch (EndOfStreamException)
				{
					// A stream too short for the header is treated as having no header and is
					// rescanned below.
					tail_ = 0;
					magic = 0x0;
					table_ = null;
					dataOffset_ = 0;
				}
			}

			if (magic != MAGIC)
			{
				s_.Position = 0;
				// Reads back-to-back records from position 0 and records each id's start offset;
				// only a fully read record updates tail_ and lastId_, and end of stream stops the
				// loop.
				table_ = new int[PAGE];
				using(NoCloseReader rr = new NoCloseReader(s_))
				{
					try
					{
						bool readMore = true;
						while (readMore)
						{
							int pos = (int)s_.Position;
							int id = rr.ReadInt32();
							rr.ReadInt32();
							rr.ReadString();
							rr.ReadString();
							rr.ReadDouble();
							tail_ = (int)s_.Position;
							lastId_ = id;
							PushToTable(lastId_, pos);
						}
					}
					catch (EndOfStreamException)
					{}
				}

				// Puts the header in front of the whole old content, so the old absolute record
				// offsets become valid offsets relative to the new dataOffset_.
				MemoryStream ms = new MemoryStream((((int)s_.Length) + table_.Length * 4 + 16));
				s_.Position = 0;
				
				using(NoCloseWriter w = new NoCloseWriter(ms))
				{
					w.Write(MAGIC);
					w.Write(lastId_);
					w.Write(tail_);
					w.Write(table_.Length);
					for (int i = 0; i < table_.Length; i++)
						w.Write(table_[i]);
					using(NoCloseReader r = new NoCloseReader(s_))
						w.Write(r.ReadBytes((int)s_.Length));
				}

				s_.Position = 0;
				ms.Position = 0;
				sw_ = new NoCloseWriter(s_);
				using(NoCloseReader r = new NoCloseReader(ms))
					sw_.Write(r.ReadBytes((int)ms.Length));
				dataOffset_ = table_.Length * 4 + 16;
				// The header just written matches the table size, so Dispose can patch it in place
				// unless the table grows later.
				rewrite_ = false;
			}
		}

		public int LastID
		{
			get
			{
				return lastId_;
			}
		}

		public int SnapshotID
		{
			get
			{
				// Push numbers ids from 1, so slot 0 never holds an action and stores the snapshot
				// id instead.
				return table_[0];
			}
			set
			{
				table_[0] = value;
				// Creating the writer is what makes Dispose write the changed table back.
				if (sw_ == null)
					sw_ = new NoCloseWriter(s_);
			}
		}

		private void PushToTable(int id, int pos)
		{	// variable table size
			if (id >= table_.Length)		// Enough length or not
			{
				// For example, id 4096 with a 4096-slot table gives ((4096/4096)+1)*4096 = 8192
				// slots.
				int newSize =
					((id / PAGE) + 1) * PAGE;	// add one page and round up to multiple of PAGE

				int[]  newtable = new int[newSize];
				Array.Copy(table_, newtable, table_.Length);

				table_ = newtable;
				// A larger table moves dataOffset_, so Dispose must rebuild the stream instead of
				// patching the header in place.
				rewrite_ = true;
			}

			table_[id] = pos;
		}

		public void Dispose()
		{
			s_.Position = 0;
			if (sw_ != null)
			{
				if (rewrite_)
				{	// copy from offset to tail to front and delete the rest
					sw_.Flush();
					s_.Flush();
					MemoryStream ms = new MemoryStream(((int)s_.Length) - dataOffset_ + table_.Length * 4 + 16);
					using(NoCloseWriter w = new NoCloseWriter(ms))
					{
						w.Write(MAGIC);
						w.Write(lastId_);
						w.Write(tail_);
						w.Write(table_.Length);
						for (int i = 0; i < table_.Length; i++)
							w.Write(table_[i]);
						// dataOffset_ still holds the old offset here; it is updated only after
						// the copy.
						s_.Position = dataOffset_;
						using(NoCloseReader r = new NoCloseReader(s_))
							w.Write(r.ReadBytes(tail_));
					}

					s_.Position = 0;
					sw_.Seek(0, SeekOrigin.Begin);
					ms.Position = 0;
					using(NoCloseReader r = new NoCloseReader(ms))
						sw_.Write(r.ReadBytes((int)ms.Length));
					dataOffset_ = table_.Length * 4 + 16;
				}
				else
				{
					// The table size is unchanged, so the header fields after the magic and the
					// table are overwritten in place.
					sw_.Seek(4, SeekOrigin.Begin);
					sw_.Write(lastId_);
					sw_.Write(tail_);
					sw_.Write(table_.Length);

					for (int i = 0; i < table_.Length; i++)
						sw_.Write(table_[i]);
				}
				sw_.Flush();
			}
			sw_ = null;
			if (sr_ != null)
				sr_ = null;
			s_.Flush();
			lock (streams_)
			{
				// Lets a new instance open this stream.
				streams_.Remove(s_);
			}
		}

		/// <summary>
		/// Round trip: writes one action, reopens the same memory stream and reads the action back
		/// with Next(0).
		/// </summary>
		public static void Test()
		{
			using(MemoryStream ms = new MemoryStream())
			{
				using(ActionStream s = new ActionStream(ms))
				{
					s.Push(1, "ClassName", "Payload", 1.0);
				}

				ms.Position = 0;
				using(ActionStream s = new ActionStream(ms))
				{
					Action a = s.Next(0);
					if (a.Payload == "Payload")
					{
					}
				}
			}
		}

		public Action Push(int revision, string cls, string payload, double stamp)
		{
			if (sw_ == null)
				sw_ = new NoCloseWriter(s_);
			if (sr_ == null)
				sr_ = new NoCloseReader(s_);
			
			// Seeks to the end of the data; the absolute position returned, minus dataOffset_, is
			// the new record's table offset.
			int dataPosition = (int)sw_.Seek(tail_ + dataOffset_, SeekOrigin.Begin) - dataOffset_;
			Action a = new Action();
			a.ID = ++lastId_;
			a.Revision = revision;
			a.Class = cls;
			a.Payload = payload;
			a.Stamp = stamp;
			// Record layout is id, revision, class, payload, stamp, the same order the constructor
			// scan, Get and Next read.
			sw_.Write(a.ID);
			sw_.Write(a.Revision);
			sw_.Write(a.Class);
			sw_.Write(a.Payload);
			sw_.Write(a.Stamp);
			tail_ = (int)sw_.Seek(0, SeekOrigin.Current) - dataOffset_;
			PushToTable(lastId_, dataPosition);
			return a;
		}

		public Action Get(int actId)
		{
			if (sr_ == null)
				sr_ = new NoCloseReader(s_);
			
			int dtpos = -1;
			// Ids above lastId_, and slots set to -1 by RemoveBefore, give null.
			if (actId <= lastId_)
				dtpos = table_[actId];
			if (dtpos == -1)
				return null;
			try
			{
				s_.Position = dtpos + dataOffset_;
				int id = sr_.ReadInt32();
				int revision = sr_.ReadInt32();
				string cls = sr_.ReadString();
				string payload = sr_.ReadString();
				double stamp = sr_.ReadDouble();
				return new Action { ID = id, Revision = revision, Class = cls, Payload = payload, Stamp = stamp };
			}
			catch (EndOfStreamException)
			{
			}
			return null;
		}

		public Action Next(int after)
		{
			if (after < 0)
				after = 0;
			
			if (sr_ == null)
				sr_ = new NoCloseReader(s_);
			
			int dtpos = -1;
			int i = after + 1;
			// Skips removed (-1) slots: with after=3 and slot 4 set to -1, record 5 is returned.
			while (i <= lastId_ && dtpos == -1)
			{
				dtpos = table_[i++];
			}
			if (dtpos == -1)
				return null;
			try
			{
				s_.Position = dtpos + dataOffset_;
				int id = sr_.ReadInt32();
				int revision = sr_.ReadInt32();
				string cls = sr_.ReadString();
				string payload = sr_.ReadString();
				double stamp = sr_.ReadDouble();
				return new Action { ID = id, Revision = revision, Class = cls, Payload = payload, Stamp = stamp };
			}
			catch (EndOfStreamException)
			{
			}
			return null;
		}

		public void RemoveFromAndAfter(int id)
		{
			if (sw_ != null)
			{
				sw_.Flush();
				s_.Flush();
			}

			if (id <= lastId_)
			{
				// For example, with records 1..5 and id=3, lastId_ becomes 2 and tail_ becomes
				// record 3's offset, which is the byte length of records 1 and 2.
				lastId_ = id - 1;
				tail_ = table_[id];
				MemoryStream ms = new MemoryStream(table_[id] + table_.Length * 4 + 16);
				using(NoCloseWriter w = new NoCloseWriter(ms))
				{
					w.Write(MAGIC);
					w.Write(lastId_);
					w.Write(tail_);
					w.Write(table_.Length);
					for (int i = 0; i < table_.Length; i++)
						w.Write(table_[i]);
					s_.Position = dataOffset_;
					using(NoCloseReader r = new NoCloseReader(s_))
						w.Write(r.ReadBytes(table_[id]));
				}
				s_.Position = 0;
				ms.Position = 0;
				if (sw_ == null)
					sw_ = new NoCloseWriter(s_);
				sw_.Seek(0, SeekOrigin.Begin);
				using(NoCloseReader r = new NoCloseReader(ms))
					sw_.Write(r.ReadBytes((int)ms.Length));
				dataOffset_ = table_.Length * 4 + 16;
			}
		}

		public void RemoveBefore(int id)
		{
			if (id < 1)
				return;

			if (sw_ != null)
			{
				sw_.Flush();
				s_.Flush();
			}

			if (id <= lastId_)
			{
				// Drops records below id: their slots become -1 and every later offset shifts down
				// by record id's offset. For example, with table_[id]=100 and tail_=250, the new
				// tail_ is 150 and record id moves to offset 0; lastId_ stays the same.
				MemoryStream ms = new MemoryStream(tail_ - table_[id] + table_.Length * 4 + 16);

				using(NoCloseWriter w = new NoCloseWriter(ms))
				{
					w.Write(MAGIC);
					w.Write(lastId_);
					w.Write(tail_ - table_[id]);
					w.Write(table_.Length);
					for (int i = 0; i < table_.Length; i++)
					{
						if (i < id)
							w.Write(-1);
						else w.Write(table_[i] - table_[id]);
					}
					s_.Position = dataOffset_ + table_[id];
					using(NoCloseReader r = new NoCloseReader(s_))
						w.Write(r.ReadBytes((tail_ - table_[id])));
					tail_ -= table_[id];
				}
				// Applies the same shift to the in-memory table, which the loop above wrote only
				// to the buffer.
				int shift = table_[id];
				for (int i = 0; i < table_.Length; i++)
					table_[i] = (i < id) ? -1 : table_[i] - shift;
				s_.Position = 0;
				ms.Position = 0;
				if (sw_ == null)
					sw_ = new NoCloseWriter(s_);
				sw_.Seek(0, SeekOrigin.Begin);
				using(NoCloseReader r = new NoCloseReader(ms))
					sw_.Write(r.ReadBytes((int)ms.Length));
				dataOffset_ = table_.Length * 4 + 16;
			}
		}
	}
}
