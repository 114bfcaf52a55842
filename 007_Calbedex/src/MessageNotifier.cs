/*
 * Wraps a notification callback supplied by the caller, and every method forwards to it. Each
 * Report method sends a fixed localized MessageFactory text with 10000 as the duration, and all of
 * them except ReportWithLevel use the info level.
 */
using System;

public sealed class MessageNotifier
{
  private readonly Action<string, MessageNotifier.NotificationLevel, int> notify;

  /// <summary>
  /// The callback is stored as given and invoked on every call with the text, the level and the
  /// integer duration.
  /// </summary>
  public MessageNotifier(Action<string, MessageNotifier.NotificationLevel, int> notify) => this.notify = notify;

  public void Notify(string message, MessageNotifier.NotificationLevel level, int duration)
  {
    this.notify(message, level, duration);
  }

  public void ReportAlpha()
  {
    this.notify(MessageFactory.tgt.ToLocalizedText(), MessageNotifier.NotificationLevel.info, 10000);
  }

  public void ReportBeta()
  {
    this.notify(MessageFactory.tgu.ToLocalizedText(), MessageNotifier.NotificationLevel.info, 10000);
  }

  public void ReportWithLevel(MessageNotifier.NotificationLevel level)
  {
    this.notify(MessageFactory.tdd.ToLocalizedText(), level, 10000);
  }

  public void ReportGamma()
  {
    this.notify(MessageFactory.tgv.ToLocalizedText(), MessageNotifier.NotificationLevel.info, 10000);
  }

  public void ReportDelta()
  {
    this.notify(MessageFactory.tgw.ToLocalizedText(), MessageNotifier.NotificationLevel.info, 10000);
  }

  /// <summary>
  /// The level is passed unchanged to the callback, which decides what each value means.
  /// </summary>
  public enum NotificationLevel
  {
    info,
    success,
    warning,
    danger,
    upgrade,
    primary,
  }
}
