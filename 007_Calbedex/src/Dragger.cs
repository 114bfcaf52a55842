/// <summary>
/// Holds the state of one drag: a start and end point, an optional target box, an integer state and
/// an accumulated AffineTransform. Move shifts both points by the delta and multiplies a matching
/// translation into the transform that GetHistory returns. When a target box is set, Move shifts
/// its lww and lwx by the same delta; when none is set, only the points and the history move.
/// </summary>
internal sealed class Dragger
{
    private BoundingBox2 targetSegment;
    private int state;
    private Vector2 startPoint = Vector2.Zero();
    private Vector2 endPoint = Vector2.Zero();
    private AffineTransform history = new AffineTransform();

    public Vector2 GetStartPoint() => startPoint;
    public void SetStartPoint(Vector2 new_point) => startPoint = new_point;
    public Vector2 GetEndPoint() => endPoint;
    public void SetEndPoint(Vector2 new_point) => endPoint = new_point;
    public BoundingBox2 TargetSegment() => targetSegment;
    public void SetTargetSegment(BoundingBox2 new_segment) => targetSegment = new_segment;
    public AffineTransform GetHistory() => history;
    public void SetHistory(AffineTransform new_history) => history = new_history;
    public int GetState() => state;
    public void SetState(int new_state) => state = new_state;
    public void Move(Vector2 delta) {
        SetStartPoint(GetStartPoint() + delta);
        SetEndPoint(GetEndPoint() + delta);
        GetHistory().MultiplyInPlace(AffineTransform.CreateTranslation(delta.X, delta.Y));
        if (TargetSegment() != null)
        {
            TargetSegment().lww += delta;
            TargetSegment().lwx += delta;
        }
    }
}
