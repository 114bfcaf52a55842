/*
 * Runs the Revit side of an upload job for one model. ProcessItem exports the selected 3D view
 * through acn.ExportToZip, fits an oriented outline to the exported points, compares that outline
 * with the outlines of other models in the folder tree, and adds an acm asset. ProcessRelatedItem
 * exports one sheet or view through ExportSheet, drops output with no content, and records files
 * and a viewport record on the job. The other overrides add assets built by SheetExporter helpers
 * to job.Items; AddView3DItem, FinishItem and CleanupItem do so only once an acm asset is present.
 * AddView3DItem and CleanupItem reuse the exportSettings and progressTracker fields that
 * ProcessItem last set. Document access goes through GetDocument, which ties use to the thread
 * that last called BindDocument.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Upload.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;

internal sealed partial class SheetExporter
{
	public sealed partial class ViewExportStep : UploadProcessor<ModelFilter>
	{
		/// <summary>
		/// Binds the instance to the constructing thread. From then on, GetDocument returns the document
		/// only on that thread.
		/// </summary>
		public ViewExportStep(Document revitDocument)
			: base(asb.GetCadVersion(), asb.GetPluginVersionString())
		{
			// fo.RecordEntry is handed to er.SetLogHandler before the document is bound.
			er.SetLogHandler(fo.RecordEntry);
			BindDocument(revitDocument);
		}

		/// <summary>
		/// Can be called again to move the instance to another thread or document; afterwards
		/// GetDocument throws on the earlier thread.
		/// </summary>
		public void BindDocument(Document revitDocument)
		{
			ownerThread = Thread.CurrentThread;
			document = revitDocument;
		}

		/// <summary>
		/// Guards document access so that it only happens on the thread that last called BindDocument, which
		/// throws on any other thread.
		/// </summary>
		public Document GetDocument()
		{
			if (Thread.CurrentThread != ownerThread)
			{
				throw new InvalidOperationException(ajn.jse(1955648730));
			}
			return document;
		}

		/// <summary>
		/// Regenerates the bound document, so this must run on the owner thread.
		/// </summary>
		public override void OnItemLoaded(ModelFilter options)
		{
			GetDocument().Regenerate();
		}

		/// <summary>
		/// Needs an acm asset, which ProcessItem adds, plus an index that resolves to a View3D;
		/// otherwise nothing is added. It passes the exportSettings and progressTracker from the
		/// last ProcessItem call.
		/// </summary>
		public override void AddView3DItem(ExportPackage job, ModelFilter options, arv model)
		{
			if (!job.Items.Exists(asset => asset is acm))
			{
				return;
			}
			if (!options.GetIndex().HasValue)
			{
				return;
			}
			View3D view = GetDocument().GetElement(bvg.ToElementId(options.GetIndex().Value)) as View3D;
			if (view == null)
			{
				return;
			}
			bty value = SheetExporter.ExportScheduleXml(GetDocument(), job.WorkDirectory, exportSettings, view, progressTracker);
			job.Items.Add(value);
		}

		/// <summary>
		/// A revision that is missing or not numeric parses to 0, and that id is then looked up.
		/// Nothing happens without an aiy asset in job.Items.
		/// </summary>
		public override void CompleteRelatedItem(ExportPackage job, ModelFilter options, cdn viewItem)
		{
			int.TryParse(viewItem?.GetRevision(), out var result);
			View view = GetDocument().GetElement(bvg.ToElementId(result)) as View;
			ViewSheet viewSheet = view as ViewSheet;
			aiy pdf = job.Items.FirstOrDefault(asset => asset is aiy) as aiy;
			if (pdf == null)
			{
				return;
			}
			if (viewSheet == null)
			{
				// When the view is not a sheet, it is passed with a null sheet argument, and a
				// null result adds nothing.
				bty value = SheetExporter.WriteGridsXml(GetDocument(), view, pdf, job.WorkDirectory, null);
				if (value != null)
				{
					job.Items.Add(value);
				}
			}
			else
			{
				// For a sheet, GetSortOrder holds the element id of a Viewport. The view placed in
				// that viewport, not the sheet, is passed to WriteGridsXml.
				if (viewItem?.GetSortOrder() == null)
				{
					return;
				}
				Viewport viewport = (Viewport)GetDocument().GetElement(bvg.ToElementId(viewItem.GetSortOrder().Value));
				View placedView = (View)GetDocument().GetElement(viewport.ViewId);
				oz placedAsset = SheetExporter.WriteGridsXml(GetDocument(), placedView, pdf, job.WorkDirectory, viewSheet);
				if (placedAsset != null)
				{
					job.Items.Add((bty)placedAsset);
				}
			}
		}

		/// <summary>
		/// Runs the same checks as AddView3DItem in a different order. Any exception is passed to
		/// fo.Error and not rethrown, so the job goes on without this asset.
		/// </summary>
		public override void FinishItem(ExportPackage job, ModelFilter options, arv model, tu transform)
		{
			try
			{
				if (!options.GetIndex().HasValue)
				{
					return;
				}
				View3D view = GetDocument().GetElement(bvg.ToElementId(options.GetIndex().Value)) as View3D;
				if (view == null)
				{
					return;
				}
				if (!job.Items.Exists(asset => asset is acm))
				{
					return;
				}
				// The model's external id is passed to ExportGridsAndLevels as UTF-8 bytes.
				byte[] data = Encoding.UTF8.GetBytes(model.BuildingModelExternalId);
				cbp asset2 = SheetExporter.ExportGridsAndLevels(GetDocument(), job.WorkDirectory, data, transform.Extents);
				if (asset2 != null)
				{
					job.Items.Add((bty)asset2);
				}
			}
			catch (Exception ex)
			{
				fo.Error(ajn.jse(1955649308), ex);
			}
		}

		public override void CleanupItem(ExportPackage job, ModelFilter options, arv model, tu transform)
		{
			if (!job.Items.Exists(asset => asset is acm))
			{
				return;
			}
			if (!options.GetIndex().HasValue)
			{
				return;
			}
			View3D view = GetDocument().GetElement(bvg.ToElementId(options.GetIndex().Value)) as View3D;
			if (view == null)
			{
				return;
			}
			// skipped counts elements that BuildFamilyGeometryXml left out. A positive count is
			// reported, and the returned asset is still added.
			bty value = SheetExporter.BuildFamilyGeometryXml(GetDocument(), job.WorkDirectory, exportSettings, view, transform.Extents, out int skipped);
			if (skipped > 0)
			{
				fo.Error(string.Format(ajn.jse(1955649324), skipped), null);
			}
			if (value != null)
			{
				job.Items.Add(value);
			}
		}

		/// <summary>
		/// Unlike the other item hooks, this one adds its asset with no acm or view check. It
		/// copies the two counts into RoomCount and ElementCount and appends the log text to
		/// qft.Message.
		/// </summary>
		public override void PrepareItem(ExportPackage job, ModelFilter options, arv model, tu transform)
		{
			XYZ offset = new XYZ(transform.Extents.X, transform.Extents.Y, transform.Extents.Z);
			zd value = SheetExporter.RunExportJob(GetDocument(), job.WorkDirectory, options.GetCode(), options.namesById, options.GetDescription(), out double _, out string log, out int first, out int second, offset);
			job.Items.Add((bty)value);
			qft.Message += log;
			job.RoomCount = first;
			job.ElementCount = second;
		}

		/// <summary>
		/// Reads the document field directly, so unlike the other methods it does not go through
		/// the thread check in GetDocument.
		/// </summary>
		public override List<all> GetItemColumns()
		{
			try
			{
				List<all> list = new List<all>();
				FilteredElementCollector collector = new FilteredElementCollector(document);
				collector.OfCategory(BuiltInCategory.OST_Rooms);
				if (!collector.Any())
				{
					return list;
				}
				// Rooms whose Level is null are dropped. Each remaining room yields one entry
				// named by its UniqueId, with its level's UniqueId as the description.
				IEnumerable<Room> rooms = collector
					.Where(el => (el as Room)?.Level != null)
					.Select(el => el as Room);
				list.AddRange(rooms.Select(room =>
				{
					all entry = new all();
					entry.SetName(room?.UniqueId);
					entry.SetDescription(room != null ? room.Level.UniqueId : null);
					return entry;
				}));
				return list;
			}
			catch (Exception ex)
			{
				// Any failure while collecting is passed to fo.Error, and the result is an empty
				// list rather than a partial one.
				fo.Error(ajn.jse(1955649379), ex);
				return new List<all>();
			}
		}

		/// <summary>
		/// text receives the content hash that ExportSheet computes, and it becomes job.Label. The
		/// method returns null on both paths.
		/// </summary>
		public override alc ProcessRelatedItem(ExportPackage job, ModelFilter options, cdn viewItem, tu transform)
		{
			string text = string.Empty;
			ExportSheet(viewItem, job, options, ref text, transform);
			// Items that IsEmptyOutput recorded in qft.Properties as empty or outside the sheet leave the job
			// fields untouched.
			if (qft.Properties.ContainsKey(viewItem.GetNativeFileGuid()))
			{
				return null;
			}
			job.DocumentName = viewItem.GetNativeFileGuid();
			job.Caption = transform.Guid;
			job.GeometrySelection = null;
			job.Label = text;
			return null;
		}

		/// <summary>
		/// Always reports failure, so ExportViewToResult returns FAILED whenever a view is present.
		/// </summary>
		public bool TryPrepareOutput(string folder, string fileName, string destination, int? viewId, string viewKey, out bool flag)
		{
			flag = false;
			return false;
		}

		/// <summary>
		/// Returns null when there is no index or the element is not a View3D. Otherwise the status
		/// depends on TryPrepareOutput.
		/// </summary>
		public alc ExportViewToResult(ExportPackage job, btc settings, string destination)
		{
			ModelFilter options = (ModelFilter)settings;
			if (!options.GetIndex().HasValue)
			{
				return null;
			}
			View3D view = GetDocument().GetElement(bvg.ToElementId(options.GetIndex().Value)) as View3D;
			if (view == null)
			{
				return null;
			}
			fo.Debug(ajn.jse(1955649493) + view.Name + ajn.jse(1955699244), null);
			string fileName = ajn.jse(1955649486);
			if (!TryPrepareOutput(job.WorkDirectory, fileName, destination, options.GetIndex(), options.GetTitle(), out job.IncludeSnapshot))
			{
				return alc.CreateWithFlag(ExportStatus.FAILED, em.dpf, false, string.Empty);
			}
			bhv asset = new bhv(fileName)
			{
				UseFileNameOnly = true
			};
			if (job.Items.Any(msg => msg.UseFileNameOnly))
			{
				throw new Exception(ajn.jse(1955649534) + job.DocumentName + ajn.jse(1955649044) + job.Items.First(pdf => pdf.UseFileNameOnly).FilePath + ajn.jse(1955649082) + asset.FilePath);
			}
			job.Items.Add(asset);
			job.PackageFileName = asset.FilePath;
			XElement element = new XElement(ajn.jse(1955649105));
			element.SetAttributeValue(ajn.jse(1955649105), view.Name);
			element.SetAttributeValue(ajn.jse(1955649114), view.DetailLevel);
			job.ExtraElements.Add(element);
			job.GeometrySelection = view.UniqueId;
			return null;
		}

		public override alc ProcessItemNamed(ExportPackage job, ModelFilter options, string destination, arv model, tu transform)
		{
			return ExportViewToResult(job, options, destination);
		}

		/// <summary>
		/// A missing index or an element that is not a View3D still fills the job fields, with
		/// count 0, an empty GeometrySelection and a null BoundingVolume. The exportSettings and
		/// progressTracker fields are replaced only when a view is found.
		/// </summary>
		public override alc ProcessItem(ExportPackage job, ModelFilter options, arv model, tu transform)
		{
			job.SetProgramType(CadProgram.Revit);
			string worldOutline = null;
			XYZ offset = new XYZ(transform.Extents.X, transform.Extents.Y, transform.Extents.Z);
			View3D view = options.GetIndex().HasValue ? GetDocument().GetElement(bvg.ToElementId(options.GetIndex().Value)) as View3D : null;
			int count;
			if (view == null)
			{
				count = 0;
				fo.Warn(ajn.jse(1955645886), null);
			}
			else
			{
				exportSettings = new ts();
				fo.Debug(ajn.jse(1955649493) + view.Name + ajn.jse(1955699244), null);
				string fileName = ajn.jse(1955649140);
				progressTracker = new cap(offset);
				acn exporter = new acn
				{
					elementIdResolver = exportSettings
				};
				List<XYZ> outlinePoints = new List<XYZ>();
				// outlinePoints is filled by the exporter and is the only input to
				// ComputeOrientation; theta and count go into the acm asset.
				count = exporter.ExportToZip(GetDocument(), Path.Combine(job.WorkDirectory, fileName), false, true, view, out double theta, outlinePoints, 1f, offset, progressTracker);
				// progressTracker.FailureCount is reported only when it is positive, and the message is a warning
				// rather than a failure.
				if (progressTracker.FailureCount > 0)
				{
					fo.Error(ajn.jse(1955649124) + progressTracker.FailureCount.ToString() + ajn.jse(1955649129), null);
				}
				fo.Debug(ajn.jse(1955649203), null);
				// The outline is built with -Extents as the offset, so the world outline cancels out
				// the same shift that was passed to the exporter.
				ComputeOrientation(outlinePoints, -transform.Extents, 0.5, transform.Location, transform.Rotation, out string outlineParameters, out worldOutline);
				// Padding 20 widens each side of this model's box, so the size grows by 40 on
				// every axis before the comparison. Labels of other models are parsed with no
				// padding.
				bzx bounds = ParseBoundingBox(worldOutline, 20.0);
				fo.Debug(ajn.jse(1955649192), null);
				int overlapping = 0;
				int separate = 0;
				// This model's own entry and entries without a label are skipped. A label that
				// fails to parse is ignored and counts as neither overlapping nor separate.
				foreach (apn other in ok.GetCurrentToolbar().GetDocument().GetFolderTree(options.RangeEnd))
				{
					if (model.GetBuildingModelId() == other.GetIdentifier())
					{
						continue;
					}
					if (string.IsNullOrEmpty(other?.GetLabel()))
					{
						continue;
					}
					try
					{
						bzx otherBounds = ParseBoundingBox(other.GetLabel(), 0.0);
						if (bounds.Overlaps(otherBounds))
						{
							overlapping++;
						}
						else
						{
							separate++;
						}
					}
					catch (Exception)
					{
					}
				}
				// The dialog appears only when no other model overlaps and at least one is
				// separate. For example, three others with one overlap show nothing, and three
				// separate with none overlapping show it. With no other models, both counts are 0
				// and nothing is shown.
				if (separate > 0 && overlapping == 0)
				{
					chs? answer = bic.ShowDialogAndGetResult(asz.mga(ajn.jse(1955649269)), string.Empty, asz.mga(ajn.jse(1955649249)) + ajn.jse(1955699095) + asz.mga(ajn.jse(1955645728)), asz.mga(ajn.jse(1955645768)), asz.mga(ajn.jse(1955645796)));
					// Only a default(chs) answer stops the export with REFILL_OPTIONS; any other
					// answer, including null, continues.
					if (answer == default(chs))
					{
						return alc.CreateWithFlag(ExportStatus.REFILL_OPTIONS, new em.eo(ajn.jse(1955645842)), false, string.Empty);
					}
				}
				int size = exportSettings.EntryCount();
				// At 16777216 entries or more a TaskDialog is shown, but the asset is still
				// created.
				if (size >= 16777216)
				{
					TaskDialog.Show(ajn.jse(1955645833), ajn.jse(1955719916));
				}
				acm asset = new acm(fileName, size, count, theta, outlineParameters)
				{
					UseFileNameOnly = true
				};
				// A job may hold only one asset with UseFileNameOnly set. A second one is treated as a hard
				// error that names both files.
				if (job.Items.Any(msg => msg.UseFileNameOnly))
				{
					throw new Exception(ajn.jse(1955649534) + job.DocumentName + ajn.jse(1955649044) + job.Items.First(pdf => pdf.UseFileNameOnly).FilePath + ajn.jse(1955649082) + asset.FilePath);
				}
				job.Items.Add(asset);
				job.PackageFileName = asset.FilePath;
				XElement xElement = new XElement(ajn.jse(1955649105));
				xElement.SetAttributeValue(ajn.jse(1955649105), view.Name);
				xElement.SetAttributeValue(ajn.jse(1955649114), view.DetailLevel);
				job.ExtraElements.Add(xElement);
			}
			job.DocumentName = model.GetNativeFileGuid();
			job.GeometrySelection = view?.UniqueId ?? string.Empty;
			job.BoundingVolume = worldOutline;
			job.PolygonCount = count;
			return null;
		}

		/// <summary>
		/// The root element's name, lower-cased, must match the expected tag, otherwise the method
		/// throws with the XML text. Position and size are parsed with akr.Parse, and the rotation
		/// value with the invariant culture.
		/// </summary>
		private static bzx ParseBoundingBox(string outlineXml, double pad)
		{
			XElement xElement = XElement.Parse(outlineXml);
			if (xElement.Name.LocalName.ToLower() != ajn.jse(1955645907))
			{
				throw new Exception(ajn.jse(1955645901) + outlineXml);
			}
			akr position = akr.Parse(xElement.Attribute(ajn.jse(1955673469)).Value);
			akr size = akr.Parse(xElement.Attribute(ajn.jse(1955673440)).Value) + new akr(pad * 2.0, pad * 2.0, pad * 2.0);
			bkc rotation = bkc.CreateRotationY(double.Parse(xElement.Attribute(ajn.jse(1955674511)).Value, CultureInfo.InvariantCulture));
			akr[] array = new akr[4]
			{
				new akr(0.0 - size.X, 0.0 - size.Y, 0.0 - size.Z),
				new akr(0.0 - size.X, size.Y, size.Z),
				new akr(size.X, 0.0, 0.0 - size.Z),
				new akr(size.X, 0.0, size.Z)
			};
			bzx result = new bzx();
			foreach (akr corner in array)
			{
				// Each corner is halved, rotated about Y, moved to the position, and enclosed in
				// the result, so the box is axis-aligned around the rotated corners.
				result.Encapsulate(position + rotation.TransformPoint(corner * 0.5));
			}
			return result;
		}

		/// <summary>
		/// Searches Y rotations for the smallest horizontal footprint of the points. It writes the
		/// same outline twice: once in local coordinates and once moved by offset, rotation and
		/// translation into world space.
		/// </summary>
		private static void ComputeOrientation(List<XYZ> points, akr offset, double padding, akr translation, double rotation, out string outline, out string worldOutline)
		{
			akr center = default(akr);
			double angle = 0.0;
			double width = double.MaxValue;
			double depth = double.MaxValue;
			// The float step runs 0, 0.1, up to about 1.5 radians, giving 16 candidate angles
			// below π/2. The points are rotated by -step, and the angle is kept when the X by Z
			// area of the bounds is smaller.
			for (float step = 0f; step < Math.PI / 2.0; step += 0.1f)
			{
				bkc rot = bkc.CreateRotationY(-step);
				atg min = new atg(double.MaxValue, double.MaxValue);
				atg max = new atg(double.MinValue, double.MinValue);
				foreach (XYZ item in points)
				{
					akr rotated = rot.TransformPoint(new akr(item.X, item.Y, item.Z));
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
				double sizeX = max.X - min.X;
				double sizeZ = max.Y - min.Y;
				if (sizeX * sizeZ < width * depth)
				{
					width = sizeX;
					depth = sizeZ;
					angle = step;
					// The midpoint of the best bounds is rotated back by +step, so center is
					// expressed in the unrotated frame; Y is set afterwards from the raw points.
					center = bkc.CreateRotationY(step).TransformPoint(new akr((min.X + max.X) / 2.0, 0.0, (min.Y + max.Y) / 2.0));
				}
			}
			double maxY = double.MinValue;
			double minY = double.MaxValue;
			foreach (XYZ item2 in points)
			{
				if (item2.Y < minY)
				{
					minY = item2.Y;
				}
				if (item2.Y > maxY)
				{
					maxY = item2.Y;
				}
			}
			center.Y = (maxY + minY) / 2.0;
			akr dimensions;
			// The longer side always goes into X. When Z is longer, the sizes swap and π/2 is
			// added to the angle. For example, a 2 by 4 footprint found at angle 0 becomes
			// dimensions (4, h, 2) at angle π/2.
			if (width >= depth)
			{
				dimensions = new akr(width, maxY - minY, depth);
			}
			else
			{
				dimensions = new akr(depth, maxY - minY, width);
				angle += (float)(Math.PI / 2.0);
			}
			// Padding is added once per axis; 0.5 from ProcessItem turns a 4 by 2 footprint into
			// 4.5 by 2.5.
			dimensions += new akr(padding, padding, padding);
			// With no points, the extents would stay at MaxValue and MinValue. The dimensions are
			// therefore replaced by the value from akr.Zero.
			if (points.Count == 0)
			{
				dimensions = akr.Zero();
			}
			outline = ajn.jse(1955645921) + center.Format(ajn.jse(1955645445)) + ajn.jse(1955645449) + dimensions.Format(ajn.jse(1955645445)) + ajn.jse(1955645502) + angle.ToString(ajn.jse(1955645445), CultureInfo.InvariantCulture) + ajn.jse(1955645483);
			// The world outline uses the local angle plus the model rotation. Its center is offset
			// plus the local center, rotated by the model rotation, then translated.
			angle += rotation;
			center = translation + bkc.CreateRotationY(rotation).TransformPoint(offset + center);
			worldOutline = ajn.jse(1955645921) + center.Format(ajn.jse(1955645445)) + ajn.jse(1955645449) + dimensions.Format(ajn.jse(1955645445)) + ajn.jse(1955645502) + angle.ToString(ajn.jse(1955645445), CultureInfo.InvariantCulture) + ajn.jse(1955645483);
		}

		/// <summary>
		/// Resolves the view from the revision id and exports it through ResolveSheetItem. It reads
		/// the drawing and hashes it into text, then writes files and a viewport record unless
		/// IsEmptyOutput rejects the output. The work-directory scan at the end runs in both cases.
		/// </summary>
		private void ExportSheet(cdn viewItem, ExportPackage job, ModelFilter options, ref string text, tu transform)
		{
			double rotation = transform.Rotation;
			akr location = transform.Location;
			List<aiy> list = new List<aiy>();
			bkc placement = bkc.CreateRotationY(rotation) * bkc.CreateTranslation(location);
			// The same parse-or-zero rule as the view export applies here. level is only looked up
			// when options.GetFilter().GetIsLocked() is set, and ResolveSheetItem may replace it for sheets.
			int.TryParse(viewItem?.GetRevision(), out var result);
			View view = GetDocument().GetElement(bvg.ToElementId(result)) as View;
			Level level = options.GetFilter().GetIsLocked() ? view?.GenLevel : null;
			fo.Debug(view?.Name ?? string.Empty, null);
			ViewSheet viewSheet = view as ViewSheet;
			aiy pdf = ResolveSheetItem(viewItem, job, options, viewSheet, view, ref level);
			// Corner coordinates come from the exported item together with the model rotation, and
			// they are passed to cet.ReadDrawing.
			Dictionary<string, string[]> value = bzj.BuildCornerCoordinates(new pv(pdf, rotation));
			string path = Path.Combine(job.WorkDirectory, pdf.FilePath);
			la resourceRestoration = new la();
			List<ais> list2 = bwh.LoadEntries(path);
			// Resources are taken out before cet.ReadDrawing processes the file and are put back
			// afterwards by RemoveFromArchive. Keep that pair around the ReadDrawing call.
			Dictionary<string, byte[]> resources = resourceRestoration.LoadEntries(list2);
			resourceRestoration.WriteToArchive(path, resources, list2);
			List<cet.ceu> obj = cet.ReadDrawing(path, false, true, true, true, value, false, er.Validate);
			// Only the first result returned by ReadDrawing is used.
			List<cet.cev> xmlChanges = obj[0].uge;
			List<bem> fontUsage = obj[0].ugb;
			resourceRestoration.RemoveFromArchive(path, resources);
			text = SheetExporter.ComputeContentHash(path, xmlChanges, fontUsage);
			if (!IsEmptyOutput(pdf, viewSheet, view, fontUsage, viewItem, job.WorkDirectory))
			{
				list.Add(pdf);
				if (options.GetIncludeHidden())
				{
					// With IncludeHidden set, one bmk asset under a unique name from
					// CreateUniqueFileName is produced. It goes through the UseFileNameOnly
					// duplicate check, unlike the per-type branch below.
					job.Notes = SheetExporter.CreateUniqueFileName(view, job.WorkDirectory, ajn.jse(1955674770));
					WritePdf(Path.Combine(job.WorkDirectory, job.Notes), viewSheet, pdf, fontUsage, xmlChanges, options);
					pdf.Comment = ajn.jse(1955661424);
					bmk asset = new bmk(job.Notes)
					{
						UseFileNameOnly = true
					};
					if (job.Items.Any(msg => msg.UseFileNameOnly))
					{
						throw new Exception(ajn.jse(1955645533) + job.DocumentName + ajn.jse(1955649044) + job.Items.First(other => other.UseFileNameOnly).FilePath + ajn.jse(1955649082) + asset.FilePath);
					}
					job.Items.Add(asset);
					job.PackageFileName = asset.FilePath;
				}
				else
				{
					string fileName = string.Empty;
					// Characters that are invalid in file names split the view name, and the
					// pieces are joined with a separator string.
					string safeName = string.Join(ajn.jse(1955686083), view.Name.Split(Path.GetInvalidFileNameChars()));
					if (viewSheet != null)
					{
						string extension = ajn.jse(1955674770);
						fileName = safeName + extension;
						int num = 0;
						// The existence check uses the name as written. The renamed candidates use
						// safeName with a counter and the extension.
						while (File.Exists(Path.Combine(job.WorkDirectory, fileName)))
						{
							fileName = safeName + ajn.jse(1955686083) + num++ + extension;
						}
						WritePdf(Path.Combine(job.WorkDirectory, fileName), viewSheet, pdf, fontUsage, xmlChanges, options);
					}
					else
					{
						string extension2 = ajn.jse(1955645516);
						fileName = safeName + extension2;
						int num2 = 0;
						while (File.Exists(Path.Combine(job.WorkDirectory, fileName)))
						{
							fileName = safeName + ajn.jse(1955686083) + num2++ + extension2;
						}
						WritePdf(Path.Combine(job.WorkDirectory, fileName), null, pdf, fontUsage, xmlChanges, options);
						// The non-sheet branch also calls CreateDwgExport with the chosen file
						// name after WritePdf.
						SheetExporter.asm.CreateDwgExport(GetDocument(), job.WorkDirectory, fileName, view);
					}
					bmk asset2 = new bmk(fileName)
					{
						UseFileNameOnly = true
					};
					job.Items.Add(asset2);
					job.PackageFileName = asset2.FilePath;
				}
				// Labels and the viewport record are produced only for output kept by
				// IsEmptyOutput; the record becomes job.Project and is added to options.messages.
				ApplyLabels(pdf, view, options.Grouping.GetDiscipline(), options.Grouping.GetSubDiscipline());
				aes value2 = SheetExporter.CreateViewportRecord(viewItem, options, location, rotation, viewSheet, view, placement, pdf, level);
				job.Project = value2;
				options.messages.Add(value2);
			}
			// The exported item is added to job.Items after the file asset, and only when it was
			// kept.
			job.Items.AddRange(list);
			string[] files = Directory.GetFiles(job.WorkDirectory, ajn.jse(1955645553), SearchOption.TopDirectoryOnly);
			foreach (string dwgFile in files)
			{
				string name = Path.GetFileName(dwgFile);
				string lowerName = name.ToLower();
				// Files matching the search pattern that are not yet in job.Items, compared
				// without case, are added as plain bmk assets without UseFileNameOnly.
				if (!job.Items.Any(asset => asset.FilePath.ToLower() == lowerName))
				{
					job.Items.Add(new bmk(name));
				}
			}
		}

		/// <summary>
		/// For sheets the name comes from ComposeName, and the level is overwritten by
		/// SheetExporter.ExportSheet's out value. Other views go to ExportViewToDwfx and leave
		/// level unchanged.
		/// </summary>
		private aiy ResolveSheetItem(cdn viewItem, ExportPackage job, btc options, ViewSheet viewSheet, View view, ref Level level)
		{
			aiy result;
			if (viewSheet != null)
			{
				string vnq = SheetExporter.ComposeName(viewItem.DisplayName, viewItem.GetSheetNumber(), options.GetDisciplineSource().GetMaxCount());
				result = SheetExporter.ExportSheet(GetDocument(), job.WorkDirectory, viewSheet, viewItem.GetSortOrder(), vnq, out level, options);
			}
			else
			{
				result = SheetExporter.ExportViewToDwfx(GetDocument(), job.WorkDirectory, view, options);
			}
			return result;
		}

		/// <summary>
		/// Material is set from the first grouping and Color from the second. A non-empty subtitle
		/// wins, otherwise the view parameter named by the title is read. Color is set only when
		/// Material ended up non-empty and a second grouping exists.
		/// </summary>
		private void ApplyLabels(aiy pdf, View view, cax first, cax second)
		{
			if (first == null)
			{
				return;
			}
			if (!string.IsNullOrEmpty(first.GetSubtitle()))
			{
				pdf.Material = first.GetSubtitle();
			}
			else
			{
				pdf.Material = ReadParameterText(view, first.GetTitle());
			}
			if (string.IsNullOrEmpty(pdf.Material) || second == null)
			{
				return;
			}
			if (!string.IsNullOrEmpty(second.GetSubtitle()))
			{
				pdf.Color = second.GetSubtitle();
			}
			else
			{
				pdf.Color = ReadParameterText(view, second.GetTitle());
			}
		}

		/// <summary>
		/// Returns null both when the view has no parameter of that name and when reading it
		/// throws; the latter is also reported through fo.Error.
		/// </summary>
		private string ReadParameterText(View v, string parameterName)
		{
			try
			{
				return v.ParametersMap.Contains(parameterName) ? bep.GetParameterDisplayValue(v.ParametersMap[parameterName], GetDocument()) : null;
			}
			catch (Exception ex)
			{
				fo.Error(ajn.jse(1955645541) + parameterName, ex);
			}
			return null;
		}

		/// <summary>
		/// Output counts as empty when the flattened content has a width below 1E-09, or when a
		/// sheet's content does not intersect its outline after ze.FeetToMeters. Non-sheet views
		/// skip the outline test.
		/// </summary>
		private bool IsEmptyOutput(aiy pdf, ViewSheet viewSheet, View view, List<bem> fontUsage, cdn viewItem, string folder)
		{
			bool skipped = false;
			bool isOutOfSheetCropBox = false;
			bni contentBounds = cet.FlattenEntities(fontUsage, false, false, null);
			if (viewSheet != null)
			{
				BoundingBoxUV outline = ze.FeetToMeters(viewSheet.Outline);
				bni sheetBounds = new bni(new atg(outline.Min.U, outline.Min.V), new atg(outline.Max.U, outline.Max.V));
				isOutOfSheetCropBox = !contentBounds.Intersects(sheetBounds);
			}
			if (contentBounds.Size().X < 1E-09f || isOutOfSheetCropBox)
			{
				skipped = true;
				fo.Debug(ajn.jse(1955645568) + ((viewSheet != null) ? ajn.jse(1955645625) : ajn.jse(1955649105)) + ajn.jse(1955702909) + view.Name, null);
				// Recording the view name under the item guid is what makes ProcessRelatedItem
				// leave the job fields unset.
				qft.Properties[viewItem.GetNativeFileGuid()] = view.Name;
				try
				{
					// The exported item's file is removed, and a failure to delete it is ignored.
					File.Delete(Path.Combine(folder, pdf.FilePath));
				}
				catch (Exception)
				{
				}
			}
			return skipped;
		}

		private static void WritePdf(string plotMapPath, ViewSheet sheet, aiy drawingElementPdf, List<bem> fontUsage, List<cet.cev> textChanges, btc previewOption)
		{
			// num is 1 for sheets. For views it is Scale, unless unscaled views are requested, in
			// which case Apply is called instead.
			int num = 1;
			if (sheet == null)
			{
				if (previewOption.GetDisciplineSource().GetImportMode().HasFlag(ModelGeneration.UnScaledViews))
				{
					drawingElementPdf.Apply();
				}
				else
				{
					num = drawingElementPdf.Scale;
				}
			}
			try
			{
				// PluginConfigKey.PurePdfState is read before the settings are built and only
				// affects IsDirty.
				int pdfState = auw.GetInt(PluginConfigKey.PurePdfState);
				bbx settings = new bbx();
				settings.SetLayer(new bni
				{
					Min = new atg(drawingElementPdf.GetExtent().Min.X, drawingElementPdf.GetExtent().Min.Y),
					Max = new atg(drawingElementPdf.GetExtent().Max.X, drawingElementPdf.GetExtent().Max.Y)
				});
				settings.SetTool(adf.Origin);
				settings.SetProjection(default(bgp));
				settings.SetIsEnabled(true);
				settings.SetTitle(aci.GetBaseFolder());
				// SetLevel receives num, the scale factor chosen above.
				settings.SetLevel(num);
				// IsDirty is set only for sheets, and only when the PurePdfState config value is
				// non-zero.
				settings.IsDirty = pdfState != 0 && sheet != null;
				er.Export(fontUsage, textChanges, plotMapPath, settings);
			}
			catch (aah ex)
			{
				// aah failures are rethrown as av with a kind from pl.ResolveKind. Any other
				// exception becomes av with em.dpu, and the original is kept as the inner
				// exception.
				throw new av(ex.Message, pl.ResolveKind(ex), ex);
			}
			catch (Exception ex2)
			{
				throw new av(ex2.Message, em.dpu, ex2);
			}
		}
	}
}
