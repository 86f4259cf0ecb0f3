/*
 * Describes a byte range of a file by its start and length; EndPos is one past the last byte, e.g.
 * start 100 and length 50 give 150.
 */
#nullable enable

public sealed class FileSegment
{
	private long startPos;

	private long length;

	public long StartPos
	{
		get
		{
			return this.startPos;
		}
		private set
		{
			this.startPos = value;
		}
	}

	public long Length
	{
		get
		{
			return this.length;
		}
		private set
		{
			this.length = value;
		}
	}

	public long EndPos
	{
		get
		{
			return this.StartPos + this.Length;
		}
	}

	public FileSegment(long startPos, long length)
	{
		this.StartPos = startPos;
		this.Length = length;
	}

	public override string ToString()
	{
		return string.Format("StartPos: {0:N0}, Lenght: {1:N0}", this.StartPos, this.Length);
	}
}
