/// <summary>
/// Attaches to a document view and later detaches; Detach takes no argument, so it acts on whatever
/// view was attached.
/// </summary>
public interface IDocumentWatcher {
    void Attach(IDocumentView view);
    void Detach();
}
