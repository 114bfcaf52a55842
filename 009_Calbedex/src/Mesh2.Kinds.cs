internal sealed partial class Mesh2
{
    /// <summary>
    /// How a mesh's fill repeats past its edge; stored in the "tp" attribute as its number
    /// (PageExporter.MapWrapMode gives the writer's wrap modes: Clamp 0, Mirror 1, Repeat 2).
    /// </summary>
    public enum ClosureKind
    {
        Clamp = 0,
        Mirror = 1,
        Repeat = 2
    }

    /// <summary>
    /// The drawing style a mesh is kept with; the mesh only holds it (GetStyle/SetStyle).
    /// </summary>
    public sealed class Style
    {
    }

    /// <summary>
    /// The drawing layer a mesh is kept on; the mesh only holds it (GetLayer/SetLayer).
    /// </summary>
    public sealed class Layer
    {
    }
}
