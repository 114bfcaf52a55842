namespace SolteNex.Language
{
    /// <summary>
    /// The label keys that the viewer host (log lines, the viewer's pipe and message) and the
    /// discipline-mapping page name. Each key stands for itself (the keys' texts are not in the tree),
    /// save the page constants that other pages read as hidden strings.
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

        /// <summary>
        /// The page address parts and the "none" choice are the hidden strings that the other
        /// mapping pages and the discipline selection mapper use for them.
        /// </summary>
        internal static class PluginConstants
        {
            public static readonly string Delimiter = StringTable.Get(1874119644);
            public static readonly string None = StringTable.kjf(1874071299);
            public const string PluginName = nameof(PluginName);
            public static readonly string PluginWebPage = StringTable.Get(1874121952);
            public const string PluginWebPath = nameof(PluginWebPath);
        }

        internal static class SetDiscipline
        {
            public const string PluginView_DisciplineMapping_Error_MustHaveDisicipline = nameof(PluginView_DisciplineMapping_Error_MustHaveDisicipline);
        }
    }
}
