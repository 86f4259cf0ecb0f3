#nullable enable

/// <summary>
/// Holds a link file and the file paired with it; the constructor's second argument becomes
/// ReplacementFile.
/// </summary>
internal sealed class LinkReplacement
{
	private FileEntry3 targetLinkFile;

	private FileEntry3 replacementFile;

	public AccessRuleChoice Context;

	public LinkReplacement(FileEntry3 targetLinkFile, FileEntry3 toReplaceFile)
	{
		this.TargetLinkFile = targetLinkFile;
		this.ReplacementFile = toReplaceFile;
	}

	public FileEntry3 TargetLinkFile
	{
		get
		{
			return this.targetLinkFile;
		}
		set
		{
			this.targetLinkFile = value;
		}
	}

	public FileEntry3 ReplacementFile
	{
		get
		{
			return this.replacementFile;
		}
		set
		{
			this.replacementFile = value;
		}
	}
}
