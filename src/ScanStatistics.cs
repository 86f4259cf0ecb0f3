/*
 * Totals from a file scan: sizes, the file count and the counts of hard links, symbolic links and
 * duplicates.
 */
using System;

#nullable enable

internal struct ScanStatistics
{
	public long UniqueFilesSize;

	public long TotalFoundFilesSize;

	public int TotalFileCount;

	public int HardLinkCount;

	public int SymLinkCount;

	public int DuplicatesCount;

	/// <summary>
	/// Sums each field of both values into a new struct and leaves this one unchanged, so the
	/// result must be assigned, as in total = total.Add(part).
	/// </summary>
	public ScanStatistics Add(ScanStatistics other)
	{
		ScanStatistics result;
		result.UniqueFilesSize = this.UniqueFilesSize + other.UniqueFilesSize;
		result.TotalFoundFilesSize = this.TotalFoundFilesSize + other.TotalFoundFilesSize;
		result.TotalFileCount = this.TotalFileCount + other.TotalFileCount;
		result.DuplicatesCount = this.DuplicatesCount + other.DuplicatesCount;
		result.HardLinkCount = this.HardLinkCount + other.HardLinkCount;
		result.SymLinkCount = this.SymLinkCount + other.SymLinkCount;
		return result;
	}

	public override string ToString()
	{
		// Puts one field on each line, with every line but the last ending in a comma.
		return string.Format("{0}: {1}, ", "UniqFilesSize", this.UniqueFilesSize) + Environment.NewLine + string.Format("{0}: {1}, ", "TotalFoundFilesSize", this.TotalFoundFilesSize) + Environment.NewLine + string.Format("{0}: {1}, ", "TotalFileCount", this.TotalFileCount) + Environment.NewLine + string.Format("{0}: {1}, ", "DuplicatesCount", this.DuplicatesCount) + Environment.NewLine + string.Format("{0}: {1}, ", "HardLinkCount", this.HardLinkCount) + Environment.NewLine + string.Format("{0}: {1}", "SymLinkCount", this.SymLinkCount);
	}
}
