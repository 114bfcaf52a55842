/// <summary>
/// Image fit modes; default(ImageFitMode) is Letterbox.
/// </summary>
internal enum ImageFitMode
{
    Letterbox = 0,
    Fill = 1,
    Fixed = 2
}
