using System.Collections.Generic;
using System.Linq;


internal static class CandidateFinder
{
	/// <summary>
	/// Tries three passes in order, each returning its first hit: muf equal to mob (only when mpb
	/// is set), then mue equal to moa, then kpa(file) &gt;= 0. A null entry gives null.
	/// </summary>
	public static Candidate FindBestMatch(this IList<Candidate> candidates, FileEntry3 file)
	{
		Candidate specific = null;
		if (file == null)
			return null;
		if (file.mpb)
		{
			specific = candidates.FirstOrDefault(item =>
			{
				return item.ShaHash == file.mob;
			});

		}
		if (specific != null)
			return specific;

		specific = candidates.FirstOrDefault(item =>
		{
			return item.QuickHash == file.moa;
		});
		if (specific != null)
			return specific;

		return candidates.FirstOrDefault((item) =>
		{
			return item.IndexOf(file) >= 0;
		});
	}
}
