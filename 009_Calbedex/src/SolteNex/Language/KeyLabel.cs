namespace SolteNex.Language
{
    /// <summary>
    /// The label keys that the viewer host names (log lines, the viewer's pipe and message). Each
    /// key stands for itself: the keys' texts are not in the tree.
    /// </summary>
    internal static class KeyLabel
    {
        internal static class Label
        {
            public const string ApiCommand = nameof(ApiCommand);
            public const string MainLabelError = nameof(MainLabelError);
            public const string MainWindowShowPdfFile = nameof(MainWindowShowPdfFile);
            public const string SnapshotBackend = nameof(SnapshotBackend);
        }

        internal static class PluginLog
        {
            public const string ErrorCommands_FailedToStartEditor = nameof(ErrorCommands_FailedToStartEditor);
        }

        internal static class SharedErrorLog
        {
            public const string PluginError_Unknown_EditorBridge_Action = nameof(PluginError_Unknown_EditorBridge_Action);
            public const string PluginError_Unknown_ShowRevitPlugin_StartingTaskEditorCommand = nameof(PluginError_Unknown_ShowRevitPlugin_StartingTaskEditorCommand);
            public const string PluginError_Unknown_UnableToOpenPluginWebPath = nameof(PluginError_Unknown_UnableToOpenPluginWebPath);
            public const string PluginError_Unknown_UnableToShowPluginWebPath = nameof(PluginError_Unknown_UnableToShowPluginWebPath);
        }

        internal static class SharedView
        {
            public const string PluginView_Progress_CollectedInformation = nameof(PluginView_Progress_CollectedInformation);
        }

        internal static class Validation
        {
            public const string Requirements = nameof(Requirements);
        }
    }
}
