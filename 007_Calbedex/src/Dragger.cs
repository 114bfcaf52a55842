/// <summary>
/// Tracks a dragged handle: endpoints, an optional box and the total transform applied so far.
/// </summary>
internal sealed class Dragger
{
    private BoundingBox2 targetSegment;
    private int state;
    private Point2D2 startPoint = Point2D2.neb();
    private Point2D2 endPoint = Point2D2.neb();
    private AffineTransform history = new AffineTransform();

    public Point2D2 GetStartPoint() => startPoint;
    public void SetStartPoint(Point2D2 new_point) => startPoint = new_point;
    public Point2D2 GetEndPoint() => endPoint;
    public void SetEndPoint(Point2D2 new_point) => endPoint = new_point;
    public BoundingBox2 TargetSegment() => targetSegment;
    public void SetTargetSegment(BoundingBox2 new_segment) => targetSegment = new_segment;
    public AffineTransform GetHistory() => history;
    public void SetHistory(AffineTransform new_history) => history = new_history;
    public int GetState() => state;
    public void SetState(int new_state) => state = new_state;
    public void Move(Point2D2 delta) {
        SetStartPoint(GetStartPoint() + delta);
        SetEndPoint(GetEndPoint() + delta);
        // Accumulates the translation, so the history stays equal to the total of all moves.
        GetHistory().MultiplyInPlace(AffineTransform.CreateTranslation(delta.X, delta.Y));
        if (TargetSegment() != null)
        {
            // Both corners shift, which keeps the box size unchanged.
            TargetSegment().lww += delta;
            TargetSegment().lwx += delta;
        }
    }
}
