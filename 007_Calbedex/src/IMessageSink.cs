/// <summary>
/// Receives tree nodes to add and text messages to log.
/// </summary>
internal interface IMessageSink {
    void AddNode(TreeNode node);
    void Log(string message);
}
