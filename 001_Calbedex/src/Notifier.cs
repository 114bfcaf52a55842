/*
 * Routes messages with a kind and duration to a caller-supplied display callback. The preset
 * methods render an ErrorCatalog entry at call time and pass 10000 as the duration.
 */
using System;

public sealed class Notifier
{
	public enum NotificationKind
	{
		info,
		success,
		warning,
		danger,
		upgrade,
		primary
	}

	/// <summary>
	/// Set only by the constructor; every message, preset or custom, goes through this delegate.
	/// </summary>
	private Action<string, NotificationKind, int> notify;

	public Notifier(Action<string, NotificationKind, int> notify)
	{
		this.notify = notify;
	}

	public void Notify(string message, NotificationKind kind, int duration)
	{
		notify(message, kind, duration);
	}

	public void ShowDefaultInfo()
	{
		notify(ErrorCatalog.gbv.Render(), NotificationKind.info, 10000);
	}

	public void ShowSecondaryInfo()
	{
		notify(ErrorCatalog.gbw.Render(), NotificationKind.info, 10000);
	}

	/// <summary>
	/// The only preset where the caller picks the kind.
	/// </summary>
	public void ShowWithKind(NotificationKind kind)
	{
		notify(ErrorCatalog.fzo.Render(), kind, 10000);
	}

	public void ShowThirdInfo()
	{
		notify(ErrorCatalog.gbx.Render(), NotificationKind.info, 10000);
	}

	public void ShowFourthInfo()
	{
		notify(ErrorCatalog.gby.Render(), NotificationKind.info, 10000);
	}
}
