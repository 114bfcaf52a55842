/// <summary>
/// What WebViewSharedCommands forwards the page's shared calls to.
/// </summary>
internal interface WebViewCommandsBehaviour
{
    string GetBuildLabel();

    Identifier2? GetOptionalSeed();

    void CloseProgram();

    void ReportProgress(double arg);

    bool IsLoggedInWrapper();
}
