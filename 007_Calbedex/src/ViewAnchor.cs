/// <summary>
/// View anchoring choices, where Origin is 0 and so the default.
/// </summary>
internal enum ViewAnchor {
    Origin,
    Center,
    CenterIfNeeded,
    OriginNoTranslate,
}
