/// <summary>
/// Exposes a document's version number, code and label through paired getters and setters.
/// </summary>
public interface IDocumentInfo
{
    long GetVersion();
    void SetVersion(long version);
    string GetCode();
    void SetCode(string code);
    string GetLabel();
    void SetLabel(string label);
}
