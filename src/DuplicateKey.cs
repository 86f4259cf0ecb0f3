/*
 * Key for grouping files by content hash together with hard-link and symbolic-link flags, so the
 * same hash with different link flags gives different keys.
 */
using System;

#nullable enable

internal sealed class DuplicateKey : global::System.IEquatable<DuplicateKey>
{
	private bool isHardLink;

	private bool isSymLink;

	public string Hash
	{
		get
		{
			return this.hash;
		}
		set
		{
			this.hash = value;
		}
	}

	public bool IsHardLink
	{
		get
		{
			return this.isHardLink;
		}
		set
		{
			this.isHardLink = value;
		}
	}

	public bool IsSymLink
	{
		get
		{
			return this.isSymLink;
		}
		set
		{
			this.isSymLink = value;
		}
	}

	public override bool Equals(object? obj)
	{
		DuplicateKey? key = obj as DuplicateKey;
		// The string comparison is ordinal and case-sensitive.
		return key != null && this.Hash == key.Hash && this.IsHardLink == key.IsHardLink && this.IsSymLink == key.IsSymLink;
	}

	public bool Equals(DuplicateKey? other)
	{
		return other != null && this.Hash == other.Hash && this.IsHardLink == other.IsHardLink && this.IsSymLink == other.IsSymLink;
	}

	public override int GetHashCode()
	{
		// Mixes the hash text and then each flag, the same fields Equals compares, so equal keys
		// get equal hash codes.
		return ((unchecked(-115936093 * -1521134295) + this.Hash.GetHashCode()) * -1521134295 + this.IsHardLink.GetHashCode()) * -1521134295 + this.IsSymLink.GetHashCode();
	}

	private string hash = string.Empty;
}
