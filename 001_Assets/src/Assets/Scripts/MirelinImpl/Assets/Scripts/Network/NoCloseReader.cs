/*
 * Binary reader whose disposal leaves the underlying stream open.
 */
using System.IO;

public class NoCloseReader : BinaryReader
{
	public NoCloseReader(Stream stream)
		: base(stream)
	{
	}

	protected override void Dispose(bool disposeManaged)
	{
		base.Dispose(false);
	}
}
