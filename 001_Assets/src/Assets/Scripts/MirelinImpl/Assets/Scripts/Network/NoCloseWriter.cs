/*
 * Binary writer that flushes on disposal but leaves the stream open.
 */
using System.IO;

public class NoCloseWriter : BinaryWriter
{
	public NoCloseWriter(Stream stream)
		: base(stream)
	{
	}

	protected override void Dispose(bool disposeManaged)
	{
		Flush();
		base.Dispose(false);
	}
}
