/// <summary>
/// Scaling choices of letterbox, fill or fixed, with Letterbox as the default zero.
/// </summary>
internal enum ScaleMode
{
    Letterbox = 0,
    Fill = 1,
    Fixed = 2,
}
