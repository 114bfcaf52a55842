
public enum ViewType : int
{
    None = 0,
    View = 1,
    Drawing = 2,
    Model = 3,
    IFC = 4,
}
