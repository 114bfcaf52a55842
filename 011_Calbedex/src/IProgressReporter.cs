/// <summary>
/// Attaches to a given object and later detaches from it.
/// </summary>
public interface IProgressReporter
{
    void Attach(blx p0);

    void Detach();
}
