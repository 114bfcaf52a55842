#pragma warning disable
#nullable disable

/// <summary>
/// The int backing is stated explicitly, so stored or passed values stay 32-bit.
/// </summary>
internal enum AnchorMode : int {
    Origin = 0,
    Center = 1,
    CenterIfNeeded = 2,
    OriginNoTranslate = 3,
}
