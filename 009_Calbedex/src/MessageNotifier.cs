/*
 * Wraps a notification callback so that callers can show catalog messages. Each Report method
 * renders one fixed template and passes it with a kind and a duration of 10000.
 */
using System;

public sealed class MessageNotifier
{
	public enum MessageKind
	{
		info,
		success,
		warning,
		danger,
		upgrade,
		primary
	}

	/// <summary>
	/// Stored exactly as passed in, and each method calls it directly.
	/// </summary>
	private readonly Action<string, MessageKind, int> notify;

	public MessageNotifier(Action<string, MessageKind, int> callback)
	{
		notify = callback;
	}

	public void Notify(string message, MessageKind kind, int duration)
	{
		notify(message, kind, duration);
	}

	public void ReportStart()
	{
		notify(MessageCatalog.MessageTemplate099.Render(), MessageKind.info, 10000);
	}

	public void ReportStop()
	{
		notify(MessageCatalog.MessageTemplate100.Render(), MessageKind.info, 10000);
	}

	/// <summary>
	/// Uses the same template every time; only the kind changes.
	/// </summary>
	public void ReportWithKind(MessageKind kind)
	{
		notify(MessageCatalog.MessageTemplate005.Render(), kind, 10000);
	}

	public void ReportDone()
	{
		notify(MessageCatalog.MessageTemplate101.Render(), MessageKind.info, 10000);
	}

	public void ReportFailure()
	{
		notify(MessageCatalog.MessageTemplate102.Render(), MessageKind.info, 10000);
	}
}
