/*
 * Holds the small state objects that the export code passes around. Most are classes whose public
 * fields are filled first and whose instance methods then act as predicates over file references,
 * types, viewports or uploaded CAD files. SheetExportContext hands a sheet's or view's layout
 * elements to LoggingBridge.StartUpload with page bounds taken from its view box. ExportContext
 * shows the upload dialog over the Revit main window. The methods read their fields directly, so
 * callers must set them before calling. FmMetaData and the two mapping classes only carry room and
 * level mapping settings.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.Models;
using App.Assets.Columns;

public sealed partial class CyneLinExport
{
    internal sealed partial class ExportFile : IDisposable
    {
        internal sealed partial class DelegateCache
        {
            /// <summary>
            /// Uses ordinal, case-sensitive string equality against the resolved default path.
            /// </summary>
            internal bool IsDefaultFile(FileReference file)
            {
                return file.Path == StringResolver.Resolve(539620330);
            }

            internal bool IsIncluded(FileReference file)
            {
                // A file counts as included unless it is an ExcludedItem; a null reference is not
                // an ExcludedItem, so it also returns true.
                return !(file is ExcludedItem);
            }

            internal bool IsPlaceholderOrDefault(FileReference file)
            {
                // Short-circuits: a placeholder is accepted without its Path being compared.
                return file.IsPlaceholder || file.Path == StringResolver.Resolve(539620330);
            }
        }
    }

    private sealed class SheetExportContext
    {
        public ViewSheet Sheet;
        public List<LayoutElement> ViewElements;
        public List<DrawingLoader.LayerInfo> ExportRecords;
        public ExtentManifestWriter ViewBox;
        public View OwnerView;
        public UploadSession ExportOptions;
        public UploadSession.ExportItem TargetFile;

        /// <summary>
        /// Two paths. When Sheet is set, the page settings get no scale and the method returns
        /// after one upload. Otherwise the view box is either rescaled or its scale factor is read,
        /// and that scale goes into the settings before the upload. On LinkException both paths
        /// show the same message and rethrow.
        /// </summary>
        internal void ExportSheet(string outputPath)
        {
            if (Sheet != null)
            {
                try
                {
                    var sheetSettings = new PageSettings();
                    sheetSettings.SetDocument(new Bounds
                    {
                        Min = new Point2D(ViewBox.GetOutline().Min.U, ViewBox.GetOutline().Min.V),
                        Max = new Point2D(ViewBox.GetOutline().Max.U, ViewBox.GetOutline().Max.V)
                    });
                    sheetSettings.SetOwner(AnchorMode.Origin);
                    sheetSettings.SetSource(DataSource.Default);
                    sheetSettings.SetVisible(true);
                    // Both paths pass the temp root directory as the title setting.
                    sheetSettings.SetTitle(TempFiles.GetTempRoot());
                    LoggingBridge.StartUpload(ViewElements, ExportRecords, outputPath, sheetSettings);
                    return;
                }
                catch (LinkException ex)
                {
                    // The view name is read with ?., so a null OwnerView gives an empty name
                    // rather than a second exception inside the handler.
                    MessageBox.Show(
                        StringResolver.Resolve(539528111) + OwnerView?.Name + StringResolver.Resolve(539528078) + ex.Message + StringResolver.Resolve(539528162),
                        ex.Reason,
                        MessageBoxButton.OK);
                    // The bare throw rethrows the original exception with its stack trace after
                    // the user has been told.
                    throw;
                }
            }

            int scale = 1;
            // Bit test: for example, if modelGeneration holds UnScaledViews plus other flags, the
            // AND leaves exactly UnScaledViews and the branch is taken. The scale then stays 1.
            if ((ExportOptions.modelGeneration & ModelGeneration.UnScaledViews) == ModelGeneration.UnScaledViews)
            {
                // This runs before GetOutline below, so the bounds handed to the page settings are
                // the rescaled ones.
                ViewBox.Rescale();
            }
            else
            {
                scale = ViewBox.scaleFactor;
            }

            try
            {
                var settings = new PageSettings();
                settings.SetDocument(new Bounds
                {
                    Min = new Point2D(ViewBox.GetOutline().Min.U, ViewBox.GetOutline().Min.V),
                    Max = new Point2D(ViewBox.GetOutline().Max.U, ViewBox.GetOutline().Max.V)
                });
                settings.SetOwner(AnchorMode.Origin);
                settings.SetSource(DataSource.Default);
                settings.SetVisible(true);
                settings.SetTitle(TempFiles.GetTempRoot());
                // The scale chosen above (1 or ViewBox.scaleFactor) is passed through
                // SetRetryCount.
                settings.SetRetryCount(scale);
                LoggingBridge.StartUpload(ViewElements, ExportRecords, outputPath, settings);
            }
            catch (LinkException ex)
            {
                MessageBox.Show(
                    StringResolver.Resolve(539528111) + OwnerView?.Name + StringResolver.Resolve(539528078) + ex.Message + StringResolver.Resolve(539528162),
                    ex.Reason,
                    MessageBoxButton.OK);
                throw;
            }
        }

        internal bool MatchesBoxFile(BoxCADFile file)
        {
            // Matches on external ID equality only.
            return file.ExternalID == TargetFile.ExternalId;
        }
    }

    private sealed class ExportContext
    {
        public UploadWindow Window;
        public UIApplication UiApp;
        public Action CloseHandler;

        /// <summary>
        /// Marks the session dirty from CyneLinExport.IsActive and sets the origin and API session.
        /// It then wires the close handler, initializes the page and shows the dialog at the main
        /// window's left and top extents. It returns the window's session.
        /// </summary>
        internal UploadSession ShowWindow(Vector3 origin)
        {
            Window.GetSession().isDirty = CyneLinExport.IsActive;
            Window.SetOrigin(origin);
            Window.SetApiSession(CyneLinExport.ApiSession);
            UploadPage page = Window.Content.Page;
            // The close delegate is created on first use and stored, so later calls reuse the same
            // delegate instance.
            page.CloseRequested += CloseHandler ?? (CloseHandler = OnWindowClosed);
            // The page is initialized after the close handler is attached and before the dialog is
            // shown.
            Window.Content.Page.Initialize();
            DialogHost.GetInstance().Show(
                Window,
                UiApp.ActiveUIDocument.Application.MainWindowExtents.Left,
                UiApp.ActiveUIDocument.Application.MainWindowExtents.Top);
            return Window.GetSession();
        }

        internal void OnWindowClosed()
        {
            Window.Close();
        }

        /// <summary>
        /// Shows the same dialog without touching the session, origin or close handler, unlike
        /// ShowWindow.
        /// </summary>
        internal UploadSession CreateWindow()
        {
            DialogHost.GetInstance().Show(
                Window,
                UiApp.ActiveUIDocument.Application.MainWindowExtents.Left,
                UiApp.ActiveUIDocument.Application.MainWindowExtents.Top);
            return Window.GetSession();
        }
    }

    private sealed class MinuteTimeoutSetting : ParameterValidator
    {
        public MinuteTimeoutSetting(string name, int minutes) : base(name)
        {
            // Converts minutes to milliseconds, for example 5 becomes 300000. Inputs above 35791
            // minutes exceed the int range.
            Timeout = minutes * 60 * 1000;
        }
    }

    private sealed class CaseInsensitiveNameFilter
    {
        public string ExpectedName;

        internal bool MatchesName(FileReference file)
        {
            // Only the path is lowercased, using the current culture, so ExpectedName must already
            // be lowercase to match. A null Path throws.
            return file.Path.ToLower() == ExpectedName;
        }
    }

    private sealed class ExportFileKey
    {
        public ExportFile Scope;

        internal bool MatchesFlag(FileReference file)
        {
            // Once Scope.ExportForRevit is true, every file matches, whatever its placeholder
            // flag.
            return file.IsPlaceholder || Scope.ExportForRevit;
        }
    }

    private sealed class TypeFilter<T>
    {
        public Type TargetType;

        internal bool Matches(Type type)
        {
            // Strict subtype test: with TargetType set to Stream, FileStream matches but Stream
            // itself does not.
            return type != TargetType && TargetType.IsAssignableFrom(type);
        }
    }

    private sealed class RevitTimeoutProgram : XmlValueValidator
    {
        /// <summary>
        /// The int key is widened to long before the cast to EntityId, and the program is always
        /// Revit.
        /// </summary>
        public RevitTimeoutProgram(string name, int key, string value, int minutes)
            : base(name, (EntityId)(long)key, value, CADProgramEnum.Revit)
        {
            // Same conversion as MinuteTimeoutSetting: minutes times 60000 milliseconds.
            Timeout = minutes * 60 * 1000;
        }
    }

    private sealed class ViewContext
    {
        public View ExpectedView;

        internal bool MatchesViewport(SheetViewportExporter.ViewportInfo viewport)
        {
            // Compares Revit element ids of the viewport's target and the expected view.
            return viewport.Target.Id == ExpectedView.Id;
        }
    }

    public class FmMetaData
    {
        public bool SubmitChanges;
        public bool UpdateAreas;
        public bool ManualFmImport;
        public int BuildingBaseId;
        /// <summary>
        /// Both lists start empty, so readers can iterate them without a null check unless they are
        /// reassigned.
        /// </summary>
        public List<RevitFmRoomMapping> RoomMappings = new List<RevitFmRoomMapping>();
        public List<RoomLevelMapping> RoomLevelMappings = new List<RoomLevelMapping>();
    }

    public class RevitFmRoomMapping
    {
        public string CyvaNixMatchName;
        public string RevitParameterName;
    }

    public class RoomLevelMapping
    {
        public string RoomUniqueId;
        public string LevelUniqueId;
    }
}
