internal sealed partial class SheetExporter {
    public sealed partial class ViewExportStep {
        internal sealed partial class FileNameMatcher {
            /// <summary>
            /// Lowercased file name to look for; set before MatchesFileName runs.
            /// </summary>
            public string fileName;
            /// <summary>
            /// Compares the item's lowercased FilePath with it.
            /// </summary>
            internal bool MatchesFileName(FileReference2 item) {
                bool result;
                result = item.FilePath.ToLower() == fileName;
                return result;
            }
        }
    }
}
