internal sealed partial class EnvironmentLauncher
{
    /// <summary>
    /// The environment whose editor the viewer host starts (ViewerHost names it
    /// EnvironmentLauncher.EnvironmentTarget); MapEnvironment folds the deployments onto these.
    /// </summary>
    internal enum EnvironmentTarget
    {
        Prod,
        Dev,
        Local
    }
}
