/*
 * Wraps an optional icon with a flag deciding whether Dispose releases it, so a borrowed icon
 * stays alive while an owned one is freed.
 */
using System.Drawing;

#nullable enable

internal readonly struct DisposableIcon : System.IDisposable
{
	private readonly Icon? icon;

	private readonly bool dispose;

	public Icon? Icon
	{
		get
		{
			return this.icon;
		}
	}

	public DisposableIcon(Icon? icon, bool dispose = false)
	{
		this.icon = icon;
		this.dispose = dispose;
	}

	public void Dispose()
	{
		if (this.dispose)
		{
			Icon? icon = this.Icon;
			if (icon == null)
			{
				return;
			}
			icon.Dispose();
		}
	}
}
