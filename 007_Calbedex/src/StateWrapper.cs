/*
 * Wraps a StateKind value, aliased as VersionStatus; IsEnabled is true when the state is the
 * enum's default value or Supported.
 */
using VersionStatus = StateKind;
internal struct StateWrapper
{
    private VersionStatus state;
    public StateWrapper(VersionStatus e) : this() => SetState(e);
    public bool IsEnabled() => GetState() == default(VersionStatus) || GetState() == VersionStatus.Supported;
    public VersionStatus GetState() => state;
    private void SetState(VersionStatus e) => state = e;
}
