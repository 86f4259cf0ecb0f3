using System.Collections.Generic;
using System.Linq;


internal static class CandidateFinder
{
	/// <summary>
	/// Tries three passes in order, each returning its first hit: muf equal to mob (only when mpb
	/// is set), then mue equal to moa, then kpa(arg1) &gt;= 0. A null entry gives null.
	/// </summary>
	public static Candidate FindBestMatch(this IList<Candidate> arg0, FileEntry3 arg1)
	{
		Candidate specific = null;
		if (arg1 == null)
			return null;
		if (arg1.mpb)
		{
			specific = arg0.FirstOrDefault(item =>
			{
				return item.ShaHash == arg1.mob;
			});

		}
		if (specific != null)
			return specific;

		specific = arg0.FirstOrDefault(item =>
		{
			return item.QuickHash == arg1.moa;
		});
		if (specific != null)
			return specific;

		return arg0.FirstOrDefault((item) =>
		{
			return item.IndexOf(arg1) >= 0;
		});
	}
}
