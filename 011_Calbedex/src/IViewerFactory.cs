/// <summary>
/// Creates a viewer bound to a client host.
/// </summary>
public interface IViewerFactory
{
    blx CreateViewer(IClientHost p0);
}
