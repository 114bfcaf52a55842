/// <summary>
/// Scaling modes letterbox, fill and fixed, numbered 0 to 2.
/// </summary>
internal enum ScaleMode
{
  Letterbox = 0,
  Fill = 1,
  Fixed = 2
}
