/*
 * Holds shape, connector and frame lists for host services; GetItems exposes the connectors,
 * GetIndex finds a shape's retry count by key, and availability depends on whether any frame is
 * locked.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class SlideContent : IHostServices
{
    private List<ValidationTarget> _shapes;
    private List<PropertyDefinition> _connectors;
    private List<BoxPropertyFilter> _frames;
    public List<ValidationTarget> Shapes { get => _shapes; set => _shapes = value; }
    public List<BoxPropertyFilter> Frames { get => _frames; set => _frames = value; }
    public List<PropertyDefinition> GetConnectors()
    {
        return _connectors;
    }
    public void SetConnectors(List<PropertyDefinition> what)
    {
        _connectors = what;
    }
    public List<PropertyDefinition> GetItems()
    {
        return GetConnectors();
    }
    public int GetIndex(Identifier2 id)
    {
        // Both sides are cast to long before comparing; the result is -1 when Shapes is null or no
        // key matches.
        return Shapes?.FirstOrDefault(m => (long)m.ProjectKey == (long)id)?.RetryCount ?? -1;
    }
    public bool IsAvailable()
    {
        // Unlike GetIndex, this throws if Frames is null, and an empty list yields false.
        return Frames.Any(f => f.GetIsLocked());
    }
    public List<ICalbedexUser> GetTypes()
    {
        // Every frame must implement ICalbedexUser, or the cast throws when the list is built.
        return Frames.Cast<ICalbedexUser>().ToList();
    }
}
