/// <summary>
/// Receives viewer hosts one at a time through Submit, with Flush called as a separate step.
/// </summary>
public interface IBatchSink
{
    void Submit(IViewerHost host);
    void Flush();
}
