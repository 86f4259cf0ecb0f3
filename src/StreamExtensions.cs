using System.IO;



internal static class StreamExtensions
{
	/// <summary>
	/// Stream.Read may return fewer bytes than asked, so this reads again until arg2 bytes arrive
	/// or a read returns 0. A first read of 0 returns 0 at once.
	/// </summary>
	public static int ReadFully(this Stream arg0, byte[] arg1, int arg2)
	{
		int num = arg0.Read(arg1, 0, arg2);
		int value;
		while (num > 0 && num < arg2 && (value = arg0.Read(arg1, num, arg2 - num)) > 0)
		{
			num += value;
		}
		return num;
	}

	/// <summary>
	/// Same as above, but fills from offset arg2. The returned count excludes the offset.
	/// </summary>
	public static int ReadFully(this Stream arg0, byte[] arg1, int arg2, int arg3)
	{
		int num = arg0.Read(arg1, arg2, arg3);
		int value;
		while (num > 0 && num < arg3 && (value = arg0.Read(arg1, num + arg2, arg3 - num)) > 0)
		{
			num += value;
		}
		return num;
	}
}
