using System.Collections.Generic;
using System.Linq;


internal static class CandidateFinder
{
	/// <summary>
	/// Tries three passes in order, each returning its first hit: the candidate's ShaHash equal to
	/// the file's (only when HasMetadata is set), then the same for QuickHash, then
	/// IndexOf(file) &gt;= 0. A null entry gives null.
	/// </summary>
	public static Candidate FindBestMatch(this IList<Candidate> candidates, IFileEntry file)
	{
		Candidate specific = null;
		if (file == null)
			return null;
		if (file.HasMetadata)
		{
			specific = candidates.FirstOrDefault(item =>
			{
				return item.ShaHash == file.ShaHash;
			});

		}
		if (specific != null)
			return specific;

		specific = candidates.FirstOrDefault(item =>
		{
			return item.QuickHash == file.QuickHash;
		});
		if (specific != null)
			return specific;

		return candidates.FirstOrDefault((item) =>
		{
			return item.IndexOf(file) >= 0;
		});
	}
}
