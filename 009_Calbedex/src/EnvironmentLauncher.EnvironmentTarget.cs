internal sealed partial class EnvironmentLauncher
{
    /// <summary>
    /// The viewer installation an environment starts: Stage shares Prod's, DevSds shares Dev's,
    /// every other one takes the local one.
    /// </summary>
    internal enum EnvironmentTarget
    {
        Prod,
        Dev,
        Local
    }
}
