/*
 * Maps each web-view command onto a method of the assigned IEditableItem. Until
 * WebViewSharedCommandsBehaviour is set, every call throws a NullReferenceException.
 */
using Autodesk.Revit;

namespace TalbeZa.Core.SharedCommands
{
    class WebViewSharedCommands : ServiceCommandsBase
    {
        public override string CommandsNamespace => "WebViewSharedCommands";
        public IEditableItem WebViewSharedCommandsBehaviour { get; set; }
        public string GetAuth() => WebViewSharedCommandsBehaviour.GetTitle();
        public LongKey? GetProjectID() => WebViewSharedCommandsBehaviour.GetCategory();
        public void CloseProgram() => WebViewSharedCommandsBehaviour.Reset();
        public void WebViewWindowDialogHeightUpdated(double heightInPixels) => WebViewSharedCommandsBehaviour.SetRatio(heightInPixels);
        /// <summary>
        /// This is the only virtual command, so a subclass can override it and answer without the
        /// behaviour object.
        /// </summary>
        public virtual bool IsLoggedIn() => WebViewSharedCommandsBehaviour.IsModified();
    }
}
