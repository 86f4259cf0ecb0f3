/*
 * Pairs a command tag with a default shortcut, a caption and user-chosen current keys. Equality
 * and hashing use only the tag, so commands sharing a tag count as one in sets and dictionaries.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

#nullable enable

internal sealed class KeyCommand : global::System.IEquatable<KeyCommand>
{
	private readonly string commandTag;

	private readonly Keys defaultKeys;

	private Keys currentKeys;

	public string CommandTag
	{
		get
		{
			return this.commandTag;
		}
	}

	public Keys DefaultKeys
	{
		get
		{
			return this.defaultKeys;
		}
	}

	public Keys CurrentKeys
	{
		get
		{
			return this.currentKeys;
		}
		set
		{
			this.currentKeys = value;
		}
	}

	public string Caption
	{
		get
		{
			return this.caption;
		}
		set
		{
			this.caption = (value ?? string.Empty);
		}
	}

	public bool HasShortcut
	{
		get
		{
			// Keys.None is zero, so any key or modifier bit counts as a shortcut.
			return this.DefaultKeys > Keys.None;
		}
	}

	public string ShortcutText
	{
		get
		{
			// Built from DefaultKeys rather than CurrentKeys, using the Keys type converter's text
			// form.
			return TypeDescriptor.GetConverter(typeof(Keys)).ConvertToString(this.DefaultKeys) ?? string.Empty;
		}
	}

	public KeyCommand(string commandTag, Keys shortcutKeys, string? caption = null)
	{
		this.commandTag = commandTag;
		this.defaultKeys = shortcutKeys;
		this.Caption = (caption ?? string.Empty);
	}

	public bool Equals(KeyCommand? other)
	{
		return other != null && this.CommandTag == other.CommandTag;
	}

	public override bool Equals(object? obj)
	{
		return this.Equals(obj as KeyCommand);
	}

	public override int GetHashCode()
	{
		return this.CommandTag.GetHashCode();
	}

	public override string ToString()
	{
		if (this.DefaultKeys > Keys.None)
		{
			return this.Caption + " [" + this.ShortcutText + "]";
		}
		return this.Caption;
	}

	public KeyCommand WithKeys(Keys keys)
	{
		// Returns a copy with the given keys as its defaults while keeping the tag, caption and
		// current keys.
		return new KeyCommand(this.CommandTag, keys, null)
		{
			Caption = this.Caption,
			CurrentKeys = this.CurrentKeys
		};
	}

	private string caption = string.Empty;
}
