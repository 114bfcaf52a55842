/// <summary>
/// A singly linked node that holds a point and the next node; Index starts at -1.
/// </summary>
internal sealed class Node
{
    public Vector2 Value;
    public Node Next;
    public int Index = -1;

    public Node()
    {
    }
}
