/*
 * Merges the file-system access rules of one identity into one allow mask and one deny mask. The
 * constructor seeds the masks from a first rule, and AddRule ORs in each later rule for the same
 * identity. CompareRules orders summaries by identity text, then by allow rights, then by deny
 * rights.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;

internal sealed class AccessRuleSummary
{
	private readonly IdentityReference identity;

	private FileSystemRights allowRights;

	private FileSystemRights denyRights;

	private bool hasAllow;

	private bool hasDeny;

	public IdentityReference Identity => this.identity;

	public FileSystemRights AllowRights
	{
		get => this.allowRights;

		private set => this.allowRights = value;
	}

	public FileSystemRights DenyRights
	{
		get => this.denyRights;

		private set => this.denyRights = value;
	}

	public bool HasAllow
	{
		get => this.hasAllow;

		private set => this.hasAllow = value;
	}

	public bool HasDeny
	{
		get => this.hasDeny;

		private set => this.hasDeny = value;
	}

	public FileSystemRights GetRights(AccessControlType type)
	{
		if(type == AccessControlType.Allow)
			return this.AllowRights;

		return this.DenyRights;
	}

	public AccessRuleSummary(FileSystemAccessRule rule)
	{
		this.identity = rule.IdentityReference;
		// Every type other than Allow is recorded as deny.
		if(rule.AccessControlType != AccessControlType.Allow)
		{
			this.HasDeny = true;
			this.DenyRights = rule.FileSystemRights;
			return;
		}

		this.HasAllow = true;
		this.AllowRights = rule.FileSystemRights;
	}

	public void AddRule(FileSystemAccessRule rule)
	{
		// A rule for a different identity is ignored, so only one identity's rights are ever
		// merged.
		if(rule.IdentityReference != this.Identity)
			return;

		if(rule.AccessControlType != AccessControlType.Allow)
		{
			this.HasDeny = true;
			this.DenyRights |= rule.FileSystemRights;
			return;
		}

		this.HasAllow = true;
		this.AllowRights |= rule.FileSystemRights;
	}

	public static int CompareRules(AccessRuleSummary left, AccessRuleSummary right)
	{
		int result = string.Compare(left.Identity.ToString(), right.Identity.ToString(), StringComparison.OrdinalIgnoreCase);
		if (result == 0)
		{
			// Equal identities fall back to the masks: allow 5 against allow 3 gives 2, placing
			// left after right.
			result = (int)(left.AllowRights - right.AllowRights);
			if (result == 0)
				result = (int)(left.DenyRights - right.DenyRights);
		}
		return result;
	}

	public bool HasRuleOfType(AccessControlType type)
	{
		return (type == AccessControlType.Allow && this.HasAllow) || (type == AccessControlType.Deny && this.HasDeny);
	}
}
