using System.IO;



internal static class StreamExtensions
{
	/// <summary>
	/// Stream.Read may return fewer bytes than asked, so this reads again until <paramref name="count"/> bytes arrive
	/// or a read returns 0. A first read of 0 returns 0 at once.
	/// </summary>
	public static int ReadFully(this Stream stream, byte[] buffer, int count)
	{
		int total = stream.Read(buffer, 0, count);
		int read;
		while (total > 0 && total < count && (read = stream.Read(buffer, total, count - total)) > 0)
		{
			total += read;
		}
		return total;
	}

	/// <summary>
	/// Same as above, but fills from <paramref name="offset"/>. The returned count excludes the offset.
	/// </summary>
	public static int ReadFully(this Stream stream, byte[] buffer, int offset, int count)
	{
		int total = stream.Read(buffer, offset, count);
		int read;
		while (total > 0 && total < count && (read = stream.Read(buffer, total + offset, count - total)) > 0)
		{
			total += read;
		}
		return total;
	}
}
