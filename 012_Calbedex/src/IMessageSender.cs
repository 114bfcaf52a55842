/// <summary>
/// Sends one or many string messages on a channel and tests whether a message can be sent.
/// </summary>
internal interface IMessageSender
{
    void SendMessage(MessageChannel channel, string message);
    void SendMessages(MessageChannel channel, IEnumerable<string> messages);
    bool CanSend(string message);
}
