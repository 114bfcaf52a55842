internal sealed partial class SheetExporter {
    public sealed partial class ViewExportStep {
        [System.Serializable]
        internal sealed partial class ExportFilters {
            /// <summary>
            /// Shared instance whose methods back the cached delegates below; the static
            /// constructor creates it.
            /// </summary>
            public static readonly SheetExporter.ViewExportStep.ExportFilters Instance;
            /// <summary>
            /// Each delegate field is filled by its first caller through field ?? (field =
            /// Instance.Method) and reused afterwards. Callers depend only on the method assigned
            /// there.
            /// </summary>
            public static System.Predicate<FileReference2> ViewItemFilter;
            public static System.Func<FileReference2, bool> SheetItemFilter;
            public static System.Predicate<FileReference2> RoomLevelFilter;
            public static System.Predicate<FileReference2> ViewItemExportFilter;
            public static System.Func<Autodesk.Revit.DB.Element, bool> RoomElementFilter;
            public static System.Func<Autodesk.Revit.DB.Element, Autodesk.Revit.DB.Architecture.Room> RoomSelector;
            public static System.Func<Autodesk.Revit.DB.Architecture.Room, PluginSettings> RoomRecordSelector;
            public static System.Func<FileReference2, bool> ExportedItemFilter;
            public static System.Func<FileReference2, bool> FirstExportedItemSelector;
            public static System.Func<Autodesk.Revit.DB.Element, Autodesk.Revit.DB.BoundingBoxXYZ> BoundingBoxSelector;
            public static System.Func<Autodesk.Revit.DB.BoundingBoxXYZ, bool> BoundingBoxFilter;
            public static System.Func<Autodesk.Revit.DB.BoundingBoxXYZ, Autodesk.Revit.DB.XYZ> BoxCenterSelector;
            /// <summary>
            /// Holds DotSquared, the ordering key that picks the 50 bounding-box centers nearest
            /// the origin.
            /// </summary>
            public static System.Func<Autodesk.Revit.DB.XYZ, double> XCoordinateKey;
            public static System.Func<FileReference2, bool> FileNameOnlyFilter;
            static ExportFilters() => Instance = new SheetExporter.ViewExportStep.ExportFilters();
            /// <summary>
            /// True for the geometry writer that ProcessItem adds. IsSecondaryViewItem and
            /// IsTertiaryViewItem apply the same type test for FinishItem and CleanupItem.
            /// </summary>
            internal bool IsViewItem(FileReference2 item) {
                bool result;
                result = item is XmlElementWriter;
                return result;
            }
            /// <summary>
            /// Matches the ElementPlacement that ExportSheet adds and CompleteRelatedItem requires.
            /// </summary>
            internal bool IsSheetItem(FileReference2 item) {
                bool result;
                result = item is ElementPlacement;
                return result;
            }
            internal bool IsSecondaryViewItem(FileReference2 item) {
                bool result;
                result = item is XmlElementWriter;
                return result;
            }
            internal bool IsTertiaryViewItem(FileReference2 item) {
                bool result;
                result = item is XmlElementWriter;
                return result;
            }
            /// <summary>
            /// Rejects elements that are not rooms and rooms whose Level is null, so ToRoomRecord
            /// can read Level.UniqueId.
            /// </summary>
            internal bool HasRoomLevel(Autodesk.Revit.DB.Element element) {
                bool result;
                Autodesk.Revit.DB.Architecture.Room room;
                result = (room = element as Autodesk.Revit.DB.Architecture.Room) != null && null != room.Level;
                return result;
            }
            internal Autodesk.Revit.DB.Architecture.Room AsRoom(Autodesk.Revit.DB.Element element) {
                Autodesk.Revit.DB.Architecture.Room result;
                result = element as Autodesk.Revit.DB.Architecture.Room;
                return result;
            }
            /// <summary>
            /// A null room gives a null name and description. A room without a level would throw on
            /// Level.UniqueId, which HasRoomLevel rules out upstream.
            /// </summary>
            internal PluginSettings ToRoomRecord(Autodesk.Revit.DB.Architecture.Room room) {
                PluginSettings settings = new PluginSettings();
                settings.SetName(room?.UniqueId);
                settings.SetDescription(room?.Level.UniqueId);
                return settings;
            }
            /// <summary>
            /// Performs the same UseFileNameOnly test as HasExportFlagAt and the HasFlag methods.
            /// Callers use it to allow only one such item per package.
            /// </summary>
            internal bool HasExportFlag(FileReference2 item) {
                bool result;
                result = item.UseFileNameOnly;
                return result;
            }
            internal bool HasExportFlagAt(FileReference2 item) {
                bool result;
                result = item.UseFileNameOnly;
                return result;
            }
            internal Autodesk.Revit.DB.BoundingBoxXYZ GetBoundingBox(Autodesk.Revit.DB.Element element) {
                Autodesk.Revit.DB.BoundingBoxXYZ result;
                // Passing null asks Revit for the element's model box rather than a view-specific
                // one. Elements without a box return null, which HasBoundingBox filters out.
                result = element.get_BoundingBox(null);
                return result;
            }
            internal bool HasBoundingBox(Autodesk.Revit.DB.BoundingBoxXYZ box) {
                bool result;
                result = null != box;
                return result;
            }
            internal Autodesk.Revit.DB.XYZ GetBoxCenter(Autodesk.Revit.DB.BoundingBoxXYZ box) {
                Autodesk.Revit.DB.XYZ result;
                // Midpoint of the box's minimum and maximum corners.
                result = (box.Min + box.Max) / 2.0;
                return result;
            }
            internal double DotSquared(Autodesk.Revit.DB.XYZ point) {
                double result;
                // Squared distance from the origin in the X–Y plane with Z ignored; for example,
                // (3, 4, 9) gives 25.
                result = point.X * point.X + point.Y * point.Y;
                return result;
            }
            internal Autodesk.Revit.DB.XYZ AddVectors(Autodesk.Revit.DB.XYZ first, Autodesk.Revit.DB.XYZ second) {
                Autodesk.Revit.DB.XYZ result;
                result = first + second;
                return result;
            }
            internal bool HasFlagSecondary(FileReference2 item) {
                bool result;
                result = item.UseFileNameOnly;
                return result;
            }
            internal bool HasFlagTertiary(FileReference2 item) {
                bool result;
                result = item.UseFileNameOnly;
                return result;
            }
            internal bool HasFlagNegative(FileReference2 item) {
                bool result;
                result = item.UseFileNameOnly;
                return result;
            }
            internal bool HasFlagQuinary(FileReference2 item) {
                bool result;
                result = item.UseFileNameOnly;
                return result;
            }
        }
    }
}
