/// <summary>
/// Viewport anchoring modes, with Origin as the default zero value.
/// </summary>
internal enum ViewportAnchor
{
    Origin = 0,
    Center = 1,
    CenterIfNeeded = 2,
    OriginNoTranslate = 3,
}
