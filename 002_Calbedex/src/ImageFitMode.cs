#pragma warning disable
#nullable disable

internal enum ImageFitMode {
    Letterbox = 0,
    Fill = 1,
    Fixed = 2,
}
