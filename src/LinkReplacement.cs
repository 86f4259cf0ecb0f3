/*
 * Pairs two file entries, one held as the target link file and one as its replacement, with an
 * access-rule choice in the public Context field; it does no work of its own.
 */
#nullable enable

internal sealed class LinkReplacement
{
	private IFileEntry targetLinkFile;

	private IFileEntry replacementFile;

	public AccessRuleChoice Context;

	public LinkReplacement(IFileEntry targetLinkFile, IFileEntry toReplaceFile)
	{
		this.TargetLinkFile = targetLinkFile;
		this.ReplacementFile = toReplaceFile;
	}

	public IFileEntry TargetLinkFile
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

	public IFileEntry ReplacementFile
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
