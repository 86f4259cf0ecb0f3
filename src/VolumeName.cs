/*
 * Wraps a volume identifier that is kept only when it starts with one resource string and has
 * exactly the length of another; any other text becomes an empty, invalid name.
 */
using System;

#nullable enable

internal readonly struct VolumeName
{
	private readonly string name;

	public bool IsValid
	{
		get
		{
			return StringExtensions.HasValue(this.name);
		}
	}

	private VolumeName(string volumeName)
	{
		this.name = volumeName;
	}

	public override string ToString()
	{
		return this.name;
	}

	public static VolumeName Create(string? text)
	{
		// Null text fails the first check, so Create never stores null.
		if (text != null && text.StartsWith(ResourceLookup.GetString(6)) && text.Length == ResourceLookup.GetString(1034).Length)
		{
			return new VolumeName(text);
		}
		return new VolumeName(string.Empty);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static string ToStringValue(VolumeName volumeName)
	{
		return volumeName.name;
	}

	public static VolumeName Empty
	{
		get
		{
			return new VolumeName(string.Empty);
		}
	}
}
