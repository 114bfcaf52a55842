public sealed class RoomFace
{
    public global::Point2D[] Slots = new global::Point2D[3];
}
