/*
 * Runs the Revit side of an upload workflow. Each override resolves a Revit 3D view, view or sheet
 * from the settings or record it receives, calls an ExportHelper routine that writes into the
 * package's WorkDirectory, and appends the resulting file descriptor to the package's
 * dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix list. Later steps look for earlier results in that
 * list: AddView3DItem, ExecuteVerify and ExecuteNotify act only once the ElementWithAttributes
 * added by ExecuteCreate is there, and ExecuteForSheet acts only once ExportViewSheet has added a
 * DrawingElement. ExecuteCreate also builds the categoryResolver and faceCache fields that
 * AddView3DItem and ExecuteNotify reuse. Document access goes through GetDocument, which is tied
 * to the thread that last called SetDocument.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Upload.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal sealed partial class ExportHelper
{
	public sealed partial class RevitExportJob : UploadWorkflowBase<ModelSettings>
	{
		/// <summary>
		/// Passes the Revit program and the plugin's version values to the base workflow, sends
		/// LoggingBridge output to Logger.crt, then binds the document to the constructing thread
		/// through SetDocument.
		/// </summary>
		public RevitExportJob(Document doc)
			: base(Calbedex.Plugins.Core.Client.Shared.Models.CadProgram.Revit, PluginSession.GetMajorVersion(), PluginSession.GetPluginVersionText(), PluginSession.GetBuildVersion())
		{
			LoggingBridge.SetLogWriter(Logger.crt);
			SetDocument(doc);
		}

		/// <summary>
		/// Records the calling thread as the owner along with the document, so a later GetDocument
		/// call from any other thread throws.
		/// </summary>
		public void SetDocument(Document doc)
		{
			ownerThread = Thread.CurrentThread;
			document = doc;
		}

		public Document GetDocument()
		{
			// Compares Thread objects by reference. A call made from a worker thread fails here
			// rather than touching the Revit document off its owning thread.
			if (Thread.CurrentThread != ownerThread)
			{
				throw new InvalidOperationException(StringResolver.Resolve(539589853));
			}
			return document;
		}

		/// <summary>
		/// Regenerates the document before the item's export steps run, so they read updated
		/// element geometry.
		/// </summary>
		public override void OnItemPrepared(ModelSettings pcd)
		{
			GetDocument().Regenerate();
		}

		public override void AddView3DItem(ExportPackage context, ModelSettings pcd, WebFileUpload loc)
		{
			List<ExportedFile> messages = context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix;
			// The ElementWithAttributes entry is the scene file that ExecuteCreate adds. Without
			// it this step does nothing, and with it the categoryResolver and faceCache fields set
			// by ExecuteCreate are available.
			if (messages.Exists((ExportedFile m) => m is ElementWithAttributes))
			{
				byte[] bytes = pcd.GetModelBytes();
				int? viewIndex = pcd.GetIndex();
				// A missing index or an element that is not a View3D both leave view null, which
				// skips the export.
				Autodesk.Revit.DB.View3D view = ((!viewIndex.HasValue) ? null : (GetDocument().GetElement(ElementIdExtensions.ToElementId(pcd.GetIndex().Value)) as Autodesk.Revit.DB.View3D));
				if (view != null)
				{
					ReportProgress(StringResolver.Resolve(539549359));
					FileLogger.Info(StringResolver.Resolve(539525708));
					ExportedFile tuple = ExportHelper.ExportPackage(GetDocument(), bytes, context.WorkDirectory, categoryResolver, view, faceCache);
					context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix.Add(tuple);
				}
			}
		}

		/// <summary>
		/// Adds grid-line output for either a plain view or a viewport on a sheet. It needs the
		/// DrawingElement that ExportViewSheet places in the list, and it returns early without
		/// one.
		/// </summary>
		public override void ExecuteForSheet(ExportPackage context, ModelSettings pcd, SheetRecord loc)
		{
			// A null record or a non-numeric last message leaves viewId at 0. That id resolves to
			// no element, so view becomes null.
			int.TryParse(loc?.GetLastMessage(), out var viewId);
			Autodesk.Revit.DB.View view = GetDocument().GetElement(ElementIdExtensions.ToElementId(viewId)) as Autodesk.Revit.DB.View;
			ViewSheet viewSheet = view as ViewSheet;
			List<ExportedFile> messages3 = context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix;
			if (!(messages3.FirstOrDefault((ExportedFile msgs) => msgs is DrawingElement) is DrawingElement drawing))
			{
				return;
			}
			// Not a sheet: grid lines are written for the view itself, with no sheet argument.
			if (viewSheet == null)
			{
				if (ExportHelper.WriteGridLines(GetDocument(), view, drawing, context.WorkDirectory, null) is LabelProvider tuple)
				{
					context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix.Add(tuple);
				}
			}
			else if (loc != null)
			{
				// On a sheet, the file revision value is used as the viewport's element id.
				// Without it there is nothing to place.
				if (!loc.GetFileRevision().HasValue)
				{
					return;
				}
				// The direct cast throws if the id names an element that is not a Viewport.
				Viewport viewport = (Viewport)GetDocument().GetElement(ElementIdExtensions.ToElementId(loc.GetFileRevision().Value));
				Autodesk.Revit.DB.Element element = GetDocument().GetElement(viewport.ViewId);
				LabelProvider tuple2 = ExportHelper.WriteGridLines(GetDocument(), (Autodesk.Revit.DB.View)element, drawing, context.WorkDirectory, viewSheet);
				if (tuple2 != null)
				{
					context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix.Add((ExportedFile)tuple2);
				}
			}
		}

		/// <summary>
		/// Exports grids and levels for the 3D view. Any exception is logged and swallowed, so a
		/// failure here never stops the rest of the workflow.
		/// </summary>
		public override void ExecuteVerify(ExportPackage context, ModelSettings pcd, WebFileUpload loc, FileUploadItem boundingBox)
		{
			try
			{
				Autodesk.Revit.DB.View3D view3D;
				int? viewId2 = pcd.GetIndex();
				if (viewId2.HasValue)
				{
					Document document = GetDocument();
					viewId2 = pcd.GetIndex();
					view3D = document.GetElement(ElementIdExtensions.ToElementId(viewId2.Value)) as Autodesk.Revit.DB.View3D;
				}
				else
				{
					view3D = null;
				}
				Autodesk.Revit.DB.View3D view = view3D;
				if (view == null)
				{
					return;
				}
				List<ExportedFile> messages = context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix;
				if (messages.Exists((ExportedFile m) => m is ElementWithAttributes))
				{
					ReportProgress(StringResolver.Resolve(539549329));
					FileLogger.Info(StringResolver.Resolve(539525553));
					// The building model's external id, as UTF-8 bytes, is passed to the grid and
					// level export together with the bounding box extent.
					byte[] bytes = System.Text.Encoding.UTF8.GetBytes(loc.BuildingModelExternalId);
					ValidatorMetadata tuple = ExportHelper.ExportGridsAndLevels(GetDocument(), context.WorkDirectory, bytes, boundingBox.Extent);
					if (tuple != null)
					{
						context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix.Add((ExportedFile)tuple);
					}
				}
			}
			catch (Exception e)
			{
				FileLogger.Error(StringResolver.Resolve(539549432), e);
			}
		}

		/// <summary>
		/// Exports curve geometry for the 3D view using the resolver from ExecuteCreate. Types that
		/// fail are counted and logged rather than thrown.
		/// </summary>
		public override void ExecuteNotify(ExportPackage context, ModelSettings pcd, WebFileUpload loc, FileUploadItem boundingBox)
		{
			List<ExportedFile> messages = context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix;
			if (!messages.Exists((ExportedFile m) => m is ElementWithAttributes))
			{
				return;
			}
			Autodesk.Revit.DB.View3D view3D;
			int? viewId2 = pcd.GetIndex();
			if (viewId2.HasValue)
			{
				Document document = GetDocument();
				viewId2 = pcd.GetIndex();
				view3D = document.GetElement(ElementIdExtensions.ToElementId(viewId2.Value)) as Autodesk.Revit.DB.View3D;
			}
			else
			{
				view3D = null;
			}
			Autodesk.Revit.DB.View3D view = view3D;
			if (view != null)
			{
				int typesFailed;
				ExportedFile tuple = ExportHelper.ExportCurveGeometry(GetDocument(), context.WorkDirectory, categoryResolver, view, boundingBox.Extent, out typesFailed);
				// A non-zero failure count is only logged, and any file that was produced is still
				// added.
				if (typesFailed > 0)
				{
					FileLogger.Error(string.Format(StringResolver.Resolve(539549384), typesFailed.ToString()));
				}
				if (tuple != null)
				{
					context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix.Add(tuple);
				}
			}
		}

		/// <summary>
		/// Runs the image-producing export with the model bytes. The bounding box extent is used as
		/// an XYZ offset.
		/// </summary>
		public override void ExecuteUpdate(ExportPackage context, ModelSettings pcd, WebFileUpload loc, FileUploadItem boundingBox)
		{
			byte[] imageBytes = pcd.GetModelBytes();
			Autodesk.Revit.DB.XYZ offset = new Autodesk.Revit.DB.XYZ(boundingBox.Extent.X, boundingBox.Extent.Y, boundingBox.Extent.Z);
			ReportProgress(StringResolver.Resolve(539549195));
			FileLogger.Info(StringResolver.Resolve(539528351));
			// verticalOffset is returned but not used afterwards.
			VersionedCadItem tuple = ExportHelper.RunExport(GetDocument(), imageBytes, context.WorkDirectory, pcd.GetKey(), pcd.elementNames, pcd.GetLabel(), out var verticalOffset, out var imageFileName, out var imageWidthPixels, out var imageHeightPixels, offset);
			context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix.Add((ExportedFile)tuple);
			// The produced image file name is appended to PendingBatch.egz.
			PendingBatch.egz += imageFileName;
			// The image's pixel width and height are stored in PageIndex and PageCount.
			context.PageIndex = imageWidthPixels;
			context.PageCount = imageHeightPixels;
		}

		/// <summary>
		/// Lists every room that has a level, as pairs of room UniqueId and level UniqueId. No
		/// rooms, or any exception, gives an empty list.
		/// </summary>
		public override List<PluginDataItem> GetRoomRecords()
		{
			try
			{
				List<PluginDataItem> list = new List<PluginDataItem>();
				// Reads the document field directly instead of calling GetDocument, so the
				// owner-thread check does not apply here.
				FilteredElementCollector source = new FilteredElementCollector(document);
				source.OfCategory(BuiltInCategory.OST_Rooms);
				if (!source.Any())
				{
					return list;
				}
				return source.Where((Autodesk.Revit.DB.Element r) => r is Autodesk.Revit.DB.Architecture.Room room && room.Level != null).Select((Autodesk.Revit.DB.Element r) => r as Autodesk.Revit.DB.Architecture.Room)
					.Select((Autodesk.Revit.DB.Architecture.Room r) =>
					{
						PluginDataItem item = new PluginDataItem();
						item.SetPrimaryText(r?.UniqueId);
						item.SetSecondaryText(r?.Level.UniqueId);
						return item;
					}).ToList();
			}
			catch (Exception ex)
			{
				FileLogger.Error(StringResolver.Resolve(539549298), ex);
				return new List<PluginDataItem>();
			}
		}

		/// <summary>
		/// Exports the sheet or view and stores its fingerprint in Description. If
		/// RemoveEmptyExport dropped the output, the GUID is in PendingBatch.egx and the package
		/// fields are left unset.
		/// </summary>
		public override ExportResult ExecuteForFile(ExportPackage context, ModelSettings pcd, SheetRecord loc, FileUploadItem boundingBox)
		{
			string text = string.Empty;
			ExportViewSheet(loc, context, pcd, ref text, boundingBox);
			if (PendingBatch.egx.ContainsKey(loc.GetNativeFileGuid()))
			{
				return default(ExportResult);
			}
			context.ProjectId = loc.GetNativeFileGuid();
			context.Author = boundingBox.Guid;
			context.GeometrySelection = null;
			context.Description = text;
			return default(ExportResult);
		}

		public bool IsExportAllowed(string exportDir, string aggregateFileName, string fileHash, int? viewId, string overrideFileId, out bool createFailed)
		{
			createFailed = false;
			return false;
		}

		/// <summary>
		/// For a resolved 3D view, asks IsExportAllowed and returns FAILED when it answers false.
		/// Otherwise it registers the embedded archive entry and tags the package with the view's
		/// name, detail level and UniqueId.
		/// </summary>
		public ExportResult ExportView(ExportPackage context, ProjectDataModel pcd, string fileHash)
		{
			ModelSettings settings = (ModelSettings)(object)pcd;
			Autodesk.Revit.DB.View3D view3D;
			int? viewId2 = settings.GetIndex();
			if (viewId2.HasValue)
			{
				Document document = GetDocument();
				viewId2 = settings.GetIndex();
				view3D = document.GetElement(ElementIdExtensions.ToElementId(viewId2.Value)) as Autodesk.Revit.DB.View3D;
			}
			else
			{
				view3D = null;
			}
			Autodesk.Revit.DB.View3D view = view3D;
			if (view != null)
			{
				FileLogger.Info(StringResolver.Resolve(539528329) + view.Name + StringResolver.Resolve(539592916));
				string text = StringResolver.Resolve(539549096);
				// The out argument writes createFailed straight into context.IsEnabled.
				if (!IsExportAllowed(context.WorkDirectory, text, fileHash, settings.GetIndex(), settings.GetTitle(), out context.IsEnabled))
				{
					return ExportResult.CreateWithFlag(ExportStatus.FAILED, ErrorCatalog.gbz, false, string.Empty);
				}
				LabelledElement item = new LabelledElement(text)
				{
					IsEmbedded = true
				};
				// Only one embedded file may exist per package. A second one throws with both file
				// paths in the message.
				if (context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix.Any((ExportedFile msg) => msg.IsEmbedded))
				{
					throw new Exception(StringResolver.Resolve(539525605) + context.ProjectId + StringResolver.Resolve(539525583) + context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix.First((ExportedFile msg) => msg.IsEmbedded).FilePath + StringResolver.Resolve(539525409) + item.FilePath);
				}
				context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix.Add((ExportedFile)item);
				context.ArchiveFileName = item.FilePath;
				XElement xElement = new XElement((XName)StringResolver.Resolve(539525388));
				xElement.SetAttributeValue((XName)StringResolver.Resolve(539525388), view.Name);
				xElement.SetAttributeValue((XName)StringResolver.Resolve(539525377), (object)view.DetailLevel);
				context.ExtraElements.Add(xElement);
				context.GeometrySelection = view.UniqueId;
			}
			return default(ExportResult);
		}

		/// <summary>
		/// The workflow override ignores loc and boundingBox and forwards to the three-argument
		/// overload.
		/// </summary>
		public override ExportResult ExportView(ExportPackage context, ModelSettings pcd, string fileHash, WebFileUpload loc, FileUploadItem boundingBox)
		{
			return ExportView(context, (ProjectDataModel)pcd, fileHash);
		}

		/// <summary>
		/// Exports the 3D view's scene, computes its oriented bounding volume, asks the user when
		/// it overlaps no sibling model, checks size and storage quota, and then registers the
		/// scene as the package's embedded file. With no view it logs a warning and records size 0.
		/// </summary>
		public override ExportResult ExecuteCreate(ExportPackage context, ModelSettings pcd, WebFileUpload loc, FileUploadItem boundingBox)
		{
			context.SetProgram(Calbedex.Plugins.Core.Client.Shared.Models.CadProgram.Revit);
			Autodesk.Revit.DB.View3D view3D;
			int? viewId2 = pcd.GetIndex();
			if (viewId2.HasValue)
			{
				Document document = GetDocument();
				viewId2 = pcd.GetIndex();
				view3D = document.GetElement(ElementIdExtensions.ToElementId(viewId2.Value)) as Autodesk.Revit.DB.View3D;
			}
			else
			{
				view3D = null;
			}
			Autodesk.Revit.DB.View3D view = view3D;
			int fileSize;
			string fileHash2;
			XElement xElement;
			string text = null;
			// The same extent-based offset goes to both the face cache and the scene export, so
			// both work in one shifted coordinate frame.
			Autodesk.Revit.DB.XYZ offset = new Autodesk.Revit.DB.XYZ(boundingBox.Extent.X, boundingBox.Extent.Y, boundingBox.Extent.Z);
			if (view != null)
			{
				// A fresh resolver and face cache are made on each create. AddView3DItem and
				// ExecuteNotify later read these same instances.
				categoryResolver = new CategoryIdResolver();
				FileLogger.Info(StringResolver.Resolve(539528329) + view.Name + StringResolver.Resolve(539592916));
				fileHash2 = StringResolver.Resolve(539528430);
				faceCache = new SolidFaceCache(offset);
				SceneExporter exporter = new SceneExporter();
				exporter.KeyProvider = categoryResolver;
				double verticalOffset = 0.0;
				List<Autodesk.Revit.DB.XYZ> points = new List<Autodesk.Revit.DB.XYZ>();
				// ExportScene returns the written file size and fills points with the vertices
				// that ComputeOrientation measures.
				fileSize = exporter.ExportScene(GetDocument(), Path.Combine(context.WorkDirectory, fileHash2), false, true, view, out verticalOffset, points, 1f, offset, faceCache);
				if (faceCache.FailureCount > 0)
				{
					FileLogger.Error(StringResolver.Resolve(539528414) + faceCache.FailureCount + StringResolver.Resolve(539528403));
				}
				FileLogger.Info(StringResolver.Resolve(539528233));
				string text2;
				// The extent is passed negated as points_offset, undoing the offset that was
				// applied for export. text2 holds the local volume and text the global one.
				ComputeOrientation(points, -boundingBox.Extent, 0.5, boundingBox.Origin, boundingBox.Rotation, out text2, out text);
				// The model's volume is padded by 20 on each side before overlap tests. Sibling
				// volumes get no padding.
				BoundingBox modelBox = ParseBoundingBox(text, 20.0);
				FileLogger.Info(StringResolver.Resolve(539528210));
				int num = 0;
				int num2 = 0;
				foreach (ViewExportSettings other in CreateSession(pcd).GetFolderTree(pcd.ModelData.tiy.tis))
				{
					// Skips the entry whose number equals the current model's own number, so the
					// model is never compared with itself.
					if (pcd.ModelData.tiy.tit == other.GetNumber())
					{
						continue;
					}
					// Entries without a layout volume are ignored, and volumes that fail to parse
					// are skipped silently by the empty catch.
					if (!string.IsNullOrEmpty(other.GetLayout()?.pvx()))
					{
						try
						{
							BoundingBox otherBox = ParseBoundingBox(other.GetLayout().pvx(), 0.0);
							if (modelBox.Overlaps(otherBox))
							{
								num++;
							}
							else
							{
								num2++;
							}
						}
						catch (Exception)
						{
						}
					}
				}
				// Prompts only when at least one sibling volume was checked and none of them
				// overlaps. For example, 0 overlaps and 3 misses prompts, but 1 overlap and 5
				// misses does not.
				if (num2 > 0 && num == 0)
				{
					MessageBoxOutcome? val = MessageBoxHelper.ShowChoiceWithButtons(Localizer.Translate(StringResolver.Resolve(539526100)), string.Empty, Localizer.Translate(StringResolver.Resolve(539549080)) + StringResolver.Resolve(539593483) + Localizer.Translate(StringResolver.Resolve(539549143)), Localizer.Translate(StringResolver.Resolve(539548975)), Localizer.Translate(StringResolver.Resolve(539548955)));
					// Only a returned first (default) outcome aborts with REFILL_OPTIONS. A null
					// outcome or any other choice continues the export.
					if (val.GetValueOrDefault() == default(MessageBoxOutcome) && val.HasValue)
					{
						return ExportResult.CreateWithFlag(ExportStatus.REFILL_OPTIONS, new ErrorCatalog.Message2(StringResolver.Resolve(539526080)), false, string.Empty);
					}
				}
				FileLogger.Info(StringResolver.Resolve(539525931));
				// Scenes over 120000000 in size fail outright, before the quota check.
				if (fileSize > 120000000)
				{
					return ExportResult.CreateWithFlag(ExportStatus.FAILED, ErrorCatalog.Combine(ErrorCatalog.ModelTooLarge, ErrorCatalog.ModelSizeValue(fileSize), ErrorCatalog.ModelTooLargeHint), false, string.Empty);
				}
				// Fails when the new size plus used storage exceeds the limit. The first value
				// reported is the fraction over the limit, rounded up to whole percent: size 30,
				// used 90 and limit 100 give ceil(120·100/100 − 100)/100 = 0.2.
				if (fileSize + pcd.GetSyncOptions().GetUsedStorage() > pcd.GetSyncOptions().GetStorageLimit())
				{
					return ExportResult.CreateWithFlag(ExportStatus.FAILED, ErrorCatalog.Combine(ErrorCatalog.QuotaExceededBy(Math.Ceiling((double)(fileSize + pcd.GetSyncOptions().GetUsedStorage()) * 100.0 / (double)pcd.GetSyncOptions().GetStorageLimit() - 100.0) / 100.0), ErrorCatalog.QuotaLimit(pcd.GetSyncOptions().GetStorageLimit()), ErrorCatalog.QuotaUsed(pcd.GetSyncOptions().GetUsedStorage()), ErrorCatalog.ModelSize(fileSize)), false, string.Empty);
				}
				// At 16777216 or more resolver entries a dialog is shown, but the export still
				// continues.
				int num4 = categoryResolver.EntryCount();
				if (num4 >= 16777216)
				{
					Autodesk.Revit.UI.TaskDialog.Show(StringResolver.Resolve(539613452), StringResolver.Resolve(539612184));
				}
				ElementWithAttributes tuple = new ElementWithAttributes(fileHash2, num4, fileSize, verticalOffset, text2);
				tuple.IsEmbedded = true;
				// Same single-embedded-file rule as in ExportView.
				if (context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix.Any((ExportedFile msg) => msg.IsEmbedded))
				{
					throw new Exception(StringResolver.Resolve(539525605) + context.ProjectId + StringResolver.Resolve(539525583) + context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix.First((ExportedFile msg) => msg.IsEmbedded).FilePath + StringResolver.Resolve(539525409) + tuple.FilePath);
				}
				context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix.Add((ExportedFile)tuple);
				context.ArchiveFileName = tuple.FilePath;
				xElement = new XElement((XName)StringResolver.Resolve(539525388));
				xElement.SetAttributeValue((XName)StringResolver.Resolve(539525388), view.Name);
				xElement.SetAttributeValue((XName)StringResolver.Resolve(539525377), (object)view.DetailLevel);
				context.ExtraElements.Add(xElement);
			}
			else
			{
				// Without a view, no file is added. SheetCount becomes 0 and GeometrySelection
				// becomes empty below.
				fileSize = 0;
				FileLogger.Warn(StringResolver.Resolve(539525487));
			}
			context.ProjectId = loc.GetNativeFileGuid();
			context.GeometrySelection = ((view != null) ? view.UniqueId : string.Empty);
			context.BoundingVolume = text;
			context.SheetCount = fileSize;
			return default(ExportResult);
		}

		/// <summary>
		/// Parses a volume element with center, size and rotation attributes into an axis-aligned
		/// box. The element name is compared in lower case and a mismatch throws. The rotation is
		/// read with the invariant culture.
		/// </summary>
		private static BoundingBox ParseBoundingBox(string xml, double offset)
		{
			XElement xElement = XElement.Parse(xml);
			if (xElement.Name.LocalName.ToLower() != StringResolver.Resolve(539532053))
			{
				throw new Exception(StringResolver.Resolve(539532035) + xml);
			}
			Vector3 center = Vector3.Parse(xElement.Attribute(StringResolver.Resolve(539561502)).Value);
			// Adds offset to each side, so every size component grows by 2·offset. For example, 10
			// with offset 20 becomes 50.
			Vector3 size = Vector3.Parse(xElement.Attribute(StringResolver.Resolve(539561489)).Value) + new Vector3(offset * 2.0, offset * 2.0, offset * 2.0);
			Identifier rotation = Identifier.CreateRotationY(double.Parse(xElement.Attribute(StringResolver.Resolve(539619885)).Value, CultureInfo.InvariantCulture));
			Vector3[] array = new Vector3[4]
			{
				new Vector3(0.0 - size.X, 0.0 - size.Y, 0.0 - size.Z),
				new Vector3(0.0 - size.X, size.Y, size.Z),
				new Vector3(size.X, 0.0, 0.0 - size.Z),
				new Vector3(size.X, 0.0, size.Z)
			};
			BoundingBox box = new BoundingBox();
			Vector3[] array2 = array;
			// Each corner is halved, rotated about Y, shifted by the center and merged into the
			// box.
			foreach (Vector3 vertex in array2)
			{
				box.Encapsulate(center + rotation.TransformPoint(vertex * 0.5));
			}
			return box;
		}

		/// <summary>
		/// Finds the smallest-area footprint of the points in the XZ plane by trying rotations
		/// about Y. It formats the resulting center, size and angle once in local coordinates and
		/// once after applying model_offset and global_rotation.
		/// </summary>
		private static void ComputeOrientation(List<Autodesk.Revit.DB.XYZ> points, Vector3 points_offset, double extra, Vector3 model_offset, double global_rotation, out string local_info, out string global_info)
		{
			Vector3 objectPosition = default(Vector3);
			double num = 0.0;
			double num2 = double.MaxValue;
			double num3 = double.MaxValue;
			// Tries the angles 0, 0.1, … 1.5 radians, 16 steps below π/2, keeping the angle whose
			// rotated X·Z extent has the least area.
			for (float num4 = 0f; num4 < (float)Math.PI / 2f; num4 += 0.1f)
			{
				// Points are rotated by the negative angle to measure extents. The winning center
				// is rotated back by the positive angle.
				Identifier rotation = Identifier.CreateRotationY(0.0 - num4);
				Point2D min = new Point2D(double.MaxValue, double.MaxValue);
				Point2D max = new Point2D(double.MinValue, double.MinValue);
				foreach (Autodesk.Revit.DB.XYZ point in points)
				{
					Vector3 rotated = rotation.TransformPoint(new Vector3(point.X, point.Y, point.Z));
					if (rotated.X < min.X)
					{
						min.X = rotated.X;
					}
					if (rotated.Z < min.Y)
					{
						min.Y = rotated.Z;
					}
					if (rotated.X > max.X)
					{
						max.X = rotated.X;
					}
					if (rotated.Z > max.Y)
					{
						max.Y = rotated.Z;
					}
				}
				double num5 = max.X - min.X;
				double num6 = max.Y - min.Y;
				// The strict comparison keeps the earliest angle when two areas are equal.
				if (num5 * num6 < num2 * num3)
				{
					num2 = num5;
					num3 = num6;
					num = num4;
					objectPosition = Identifier.CreateRotationY(num4).TransformPoint(new Vector3((min.X + max.X) / 2.0, 0.0, (min.Y + max.Y) / 2.0));
				}
			}
			double num7 = double.MinValue;
			double num8 = double.MaxValue;
			foreach (Autodesk.Revit.DB.XYZ point2 in points)
			{
				if (point2.Y < num8)
				{
					num8 = point2.Y;
				}
				if (point2.Y > num7)
				{
					num7 = point2.Y;
				}
			}
			// Height comes from the raw Y range, which does not depend on the rotation.
			objectPosition.Y = (num7 + num8) / 2.0;
			Vector3 size;
			// Makes X the longer side. A footprint 10 wide and 4 deep keeps angle 0 and size (10,
			// h, 4). One 4 wide and 10 deep becomes size (10, h, 4) with π/2 added to the angle.
			if (num2 >= num3)
			{
				size = new Vector3(num2, num7 - num8, num3);
			}
			else
			{
				size = new Vector3(num3, num7 - num8, num2);
				num += (float)Math.PI / 2f;
			}
			size += new Vector3(extra, extra, extra);
			// With no points the extents are never set, so the size is forced to zero.
			if (points.Count == 0)
			{
				size = Vector3.Zero();
			}
			local_info = StringResolver.Resolve(539532119) + objectPosition.ToString2(StringResolver.Resolve(539531963)) + StringResolver.Resolve(539531951) + size.ToString2(StringResolver.Resolve(539531963)) + StringResolver.Resolve(539531936) + num.ToString(StringResolver.Resolve(539531963), CultureInfo.InvariantCulture) + StringResolver.Resolve(539531917);
			num += global_rotation;
			// The global position adds points_offset to the local center, rotates by
			// global_rotation and then shifts by model_offset. The angle has the same global
			// rotation added.
			objectPosition = model_offset + Identifier.CreateRotationY(global_rotation).TransformPoint(points_offset + objectPosition);
			global_info = StringResolver.Resolve(539532119) + objectPosition.ToString2(StringResolver.Resolve(539531963)) + StringResolver.Resolve(539531951) + size.ToString2(StringResolver.Resolve(539531963)) + StringResolver.Resolve(539531936) + num.ToString(StringResolver.Resolve(539531963), CultureInfo.InvariantCulture) + StringResolver.Resolve(539531917);
		}

		/// <summary>
		/// Exports one sheet or view to a drawing, reads its first sheet's layers and entities,
		/// stores the fingerprint in abortId, and then either drops an empty result or writes the
		/// output file and sheet record. Finally every matching file in the work directory is
		/// listed in the package.
		/// </summary>
		private void ExportViewSheet(SheetRecord loc, ExportPackage context, ModelSettings pcd, ref string abortId, FileUploadItem view_bounds)
		{
			double num = view_bounds.Rotation;
			Vector3 origin = view_bounds.Origin;
			List<DrawingElement> list = new List<DrawingElement>();
			Identifier transform = Identifier.CreateRotationY(num) * Identifier.CreateTranslation(origin);
			// As in ExecuteForSheet, an unparsable message leaves id 0, and pdf, pdf2 and pdf3 are
			// then null.
			int.TryParse(loc?.GetLastMessage(), out var viewId);
			Autodesk.Revit.DB.View pdf = GetDocument().GetElement(ElementIdExtensions.ToElementId(viewId)) as Autodesk.Revit.DB.View;
			Level pdf2 = ((pdf != null) ? pdf.GenLevel : null);
			string name = ((pdf != null) ? pdf.Name : null);
			if (name == null)
			{
				name = string.Empty;
			}
			FileLogger.Info(name);
			ViewSheet pdf3 = pdf as ViewSheet;
			// For a sheet, CreateViewDocument also replaces pdf2 with the level it reports through
			// the ref argument.
			DrawingElement detail = CreateViewDocument(loc, context, pcd, pdf3, pdf, ref pdf2);
			Dictionary<string, string[]> exportIdSys = DwfxExporter.pnv(new SheetSummary(detail, num));
			string text = Path.Combine(context.WorkDirectory, detail.FilePath);
			CacheManager cache = new CacheManager();
			// The embedded files' bytes are written into the archive only while DrawingLoader
			// reads it, and RemoveZipEntries takes them out again afterwards.
			List<EmbeddedFile> list3 = ProjectLoader2.LoadEmbeddedFiles(text);
			Dictionary<string, byte[]> data = cache.LoadEntryBytes(list3);
			cache.UpdateZipEntries(text, data, list3);
			// Only the first returned sheet is used, so an empty result throws at sheets[0].
			List<DrawingLoader.Sheet> sheets = DrawingLoader.ReadDrawingWithOptions(text, false, true, true, true, exportIdSys, false, LoggingBridge.CheckItemExists);
			List<DrawingLoader.LayerInfo> layers = sheets[0].Layers;
			List<LayoutElement> activeRevisionOps = sheets[0].Entities;
			cache.RemoveZipEntries(text, data);
			abortId = ExportHelper.ComputeFingerprint(text, layers, activeRevisionOps);
			// RemoveEmptyExport returns true when it deleted the output. In that case no record is
			// built and the DrawingElement is not added.
			if (!RemoveEmptyExport(detail, pdf3, pdf, activeRevisionOps, loc, context.WorkDirectory))
			{
				list.Add(detail);
				// The include-hidden path names the output through UniqueFileName, marks detail
				// with a remark and enforces the single-embedded-file rule. The other path builds
				// a name from the view name with invalid file-name characters removed.
				if (pcd.GetIncludeHidden())
				{
					context.Summary = ExportHelper.UniqueFileName(pdf, context.WorkDirectory, StringResolver.Resolve(539621166));
					ExportToFile(Path.Combine(context.WorkDirectory, context.Summary), pdf3, detail, activeRevisionOps, layers, pcd);
					detail.Remarks = StringResolver.Resolve(539620330);
					ElementNode summaryNode = new ElementNode(context.Summary)
					{
						IsEmbedded = true
					};
					if (context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix.Any((ExportedFile msg) => msg.IsEmbedded))
					{
						throw new Exception(StringResolver.Resolve(539531738) + context.ProjectId + StringResolver.Resolve(539525583) + context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix.First((ExportedFile msg) => msg.IsEmbedded).FilePath + StringResolver.Resolve(539525409) + summaryNode.FilePath);
					}
					context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix.Add((ExportedFile)summaryNode);
					context.ArchiveFileName = summaryNode.FilePath;
				}
				else
				{
					string text3 = string.Empty;
					string text4 = string.Join(StringResolver.Resolve(539580607), pdf.Name.Split(Path.GetInvalidFileNameChars()));
					if (pdf3 != null)
					{
						int num2 = 0;
						string text5 = StringResolver.Resolve(539621166);
						// Counts up from 0 until there is no clash. Later attempts use the cleaned
						// name text4.
						for (text3 = text4 + text5; File.Exists(Path.Combine(context.WorkDirectory, text3)); text3 = text4 + StringResolver.Resolve(539580607) + num2++ + text5)
						{
						}
						ExportToFile(Path.Combine(context.WorkDirectory, text3), pdf3, detail, activeRevisionOps, layers, pcd);
					}
					else
					{
						// Non-sheet views use a different extension and also get an extra file
						// from CreateDwgExport under the same name.
						int num3 = 0;
						string text6 = StringResolver.Resolve(539531721);
						for (text3 = text4 + text6; File.Exists(Path.Combine(context.WorkDirectory, text3)); text3 = text4 + StringResolver.Resolve(539580607) + num3++ + text6)
						{
						}
						ExportToFile(Path.Combine(context.WorkDirectory, text3), null, detail, activeRevisionOps, layers, pcd);
						ExportHelper.ViewExporter.CreateDwgExport(GetDocument(), context.WorkDirectory, text3, pdf);
					}
					ElementNode tuple2 = new ElementNode(text3);
					tuple2.IsEmbedded = true;
					context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix.Add((ExportedFile)tuple2);
					context.ArchiveFileName = tuple2.FilePath;
				}
				// Header and footer labels must be applied before BuildSheetRecord receives
				// detail.
				ApplySheetLabels(detail, pdf, pcd.DrawingData.GetHeaderStyle(), pcd.DrawingData.GetFooterStyle());
				ExportOptions2 message_data = ExportHelper.BuildSheetRecord(loc, pcd, origin, num, pdf3, pdf, transform, detail, pdf2);
				context.Options = message_data;
				pcd.programFiles.Add(message_data);
			}
			// list holds detail only when the export was kept, so an empty export adds nothing
			// here.
			context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix.AddRange(list);
			string[] files = Directory.GetFiles(context.WorkDirectory, StringResolver.Resolve(539531623), SearchOption.TopDirectoryOnly);
			foreach (string text7 in files)
			{
				string key = Path.GetFileName(text7);
				string keyLower = key.ToLower();
				// Case-insensitive match on the file name. Files already listed, including ones
				// added above, are not added twice.
				if (!context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix.Any((ExportedFile msg) => msg.FilePath.ToLower() == keyLower))
				{
					context.dje_qD72BEQL8A3JGPTQ693X9DQ7H73_dortatix.Add((ExportedFile)new ElementNode(key));
				}
			}
		}

		/// <summary>
		/// A sheet is exported with its views under a composed name, and the sheet's level comes
		/// back through the ref argument. A plain view goes through ExportDwfxView and leaves the
		/// level unchanged.
		/// </summary>
		private DrawingElement CreateViewDocument(SheetRecord loc, ExportPackage context, ProjectDataModel pcd, Autodesk.Revit.DB.ViewSheet sheet, Autodesk.Revit.DB.View viewElement, ref Level level)
		{
			DrawingElement collection2;
			if (sheet != null)
			{
				string text = ExportHelper.ComposeName(loc.FileName, loc.SheetNumber, pcd.GetProgramSelection().NameFormatIndex);
				collection2 = ExportHelper.ExportSheetWithViews(GetDocument(), context.WorkDirectory, sheet, loc.GetFileRevision(), text, out level, pcd.GetSyncOptions().hch());
			}
			else
			{
				collection2 = ExportHelper.ExportDwfxView(GetDocument(), context.WorkDirectory, viewElement);
			}
			return collection2;
		}

		/// <summary>
		/// Fills Comment from the header style and Reference from the footer style. Each uses its
		/// fixed text from nac() when it is non-empty, otherwise the view parameter named by naa().
		/// No header style means no labels, and the footer is applied only when Comment ended up
		/// non-empty.
		/// </summary>
		private void ApplySheetLabels(DrawingElement detail_data, Autodesk.Revit.DB.View view, bag position_params, bag clip_params)
		{
			if (position_params == null)
			{
				return;
			}
			if (!string.IsNullOrEmpty(position_params.nac()))
			{
				detail_data.Comment = position_params.nac();
			}
			else
			{
				detail_data.Comment = GetParameterValue(view, position_params.naa());
			}
			if (!string.IsNullOrEmpty(detail_data.Comment) && clip_params != null)
			{
				if (!string.IsNullOrEmpty(clip_params.nac()))
				{
					detail_data.Reference = clip_params.nac();
				}
				else
				{
					detail_data.Reference = GetParameterValue(view, clip_params.naa());
				}
			}
		}

		/// <summary>
		/// Returns the parameter's display value, or null when the view has no such parameter or
		/// reading it throws. The exception is logged.
		/// </summary>
		private string GetParameterValue(Autodesk.Revit.DB.View view, string paramName)
		{
			try
			{
				string result = (view.ParametersMap.Contains(paramName) ? RevitElementHelpers.GetParameterDisplayValue(view.ParametersMap[paramName], GetDocument()) : null);
				return result;
			}
			catch (Exception ex)
			{
				FileLogger.Error(StringResolver.Resolve(539548933) + paramName, ex);
			}
			return null;
		}

		/// <summary>
		/// Treats the export as empty when its entities have a width below 1e-9, or, on a sheet,
		/// when they do not intersect the sheet outline. In that case it records the view name in
		/// PendingBatch.egx under the native GUID and deletes the file, ignoring delete errors.
		/// </summary>
		private bool RemoveEmptyExport(DrawingElement detail_data, ViewSheet sheet, Autodesk.Revit.DB.View viewElement, List<LayoutElement> activeRevisionOps, SheetRecord loc, string folder)
		{
			bool flag = false;
			bool isOutsideSheet = false;
			Bounds box = DrawingLoader.CollectEntities(activeRevisionOps, false, false, null);
			if (sheet != null)
			{
				// The sheet outline is converted from feet to metres before the intersection test
				// against the entity bounds.
				Autodesk.Revit.DB.BoundingBoxUV outlineBoxUV = GeometryConversion.ConvertFeetToMetres(sheet.Outline);
				Bounds sheetBounds = new Bounds(new Point2D(outlineBoxUV.Min.U, outlineBoxUV.Min.V), new Point2D(outlineBoxUV.Max.U, outlineBoxUV.Max.V));
				isOutsideSheet = !box.Intersects(sheetBounds);
			}
			if (box.Size().X < 1E-09 || isOutsideSheet)
			{
				flag = true;
				FileLogger.Info(StringResolver.Resolve(539532003) + ((sheet != null) ? StringResolver.Resolve(539531980) : StringResolver.Resolve(539525388)) + StringResolver.Resolve(539601613) + viewElement.Name);
				PendingBatch.egx[loc.GetNativeFileGuid()] = viewElement.Name;
				try
				{
					File.Delete(Path.Combine(folder, detail_data.FilePath));
				}
				catch (Exception)
				{
				}
			}
			return flag;
		}

		/// <summary>
		/// Writes the drawing through LoggingBridge.StartUpload using page settings taken from
		/// detail's bounds. Any failure is rethrown as a ServiceFaultException, using the code from
		/// atb.lkx for a LinkException and ErrorCatalog.gci otherwise.
		/// </summary>
		private static void ExportToFile(string exportDir, ViewSheet sheet, DrawingElement detail_data, List<LayoutElement> activeRevisionOps, List<DrawingLoader.LayerInfo> layers, ProjectDataModel context_entity)
		{
			int num = 1;
			// Sheets keep scale 1. Views either rescale detail when the UnScaledViews flag is set,
			// keeping 1, or use detail's Zoom as the value passed to SetRetryCount.
			if (sheet == null)
			{
				if ((context_entity.GetProgramSelection().GetModelGeneration() & ModelGeneration.UnScaledViews) == ModelGeneration.UnScaledViews)
				{
					detail_data.Rescale();
				}
				else
				{
					num = detail_data.Zoom;
				}
			}
			try
			{
				int purePdfState = PluginConfigCache.GetInt(PluginConfigKey.PurePdfState);
				PageSettings settings = new PageSettings();
				settings.SetDocument(new Bounds
				{
					Min = new Point2D(detail_data.GetBounds().Min.X, detail_data.GetBounds().Min.Y),
					Max = new Point2D(detail_data.GetBounds().Max.X, detail_data.GetBounds().Max.Y)
				});
				settings.SetOwner(AnchorMode.Origin);
				settings.SetSource(default(DataSource));
				settings.SetVisible(true);
				settings.SetTitle(TempFiles.GetTempRoot());
				settings.SetRetryCount(num);
				// IsLocked is true only for sheets, and only when the PurePdfState setting is
				// non-zero.
				settings.IsLocked = purePdfState != 0 && sheet != null;
				LoggingBridge.StartUpload(activeRevisionOps, layers, exportDir, settings);
			}
			catch (LinkException ex)
			{
				throw new ServiceFaultException(ex.Message, atb.lkx(ex), ex);
			}
			catch (Exception ex2)
			{
				throw new ServiceFaultException(ex2.Message, ErrorCatalog.gci, ex2);
			}
		}
	}
}
