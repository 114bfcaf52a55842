internal sealed partial class ResizeBehaviour : global::WebViewCommandsBehaviour
{
    public global::System.Action<double> Progress;

    public string GetBuildLabel()
    {
        return global::StoreProvider.GetSessionToken();
    }

    public global::System.Nullable<global::Identifier2> GetOptionalSeed()
    {
        return global::StoreProvider.GetProjectId();
    }

    public void ReportProgress(double arg)
    {
        global::System.Action<double> action = Progress;
        if (action != null)
        {
            action(arg);
        }
    }
}
