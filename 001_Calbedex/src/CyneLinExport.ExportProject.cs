/*
 * Exports a Revit document as a set of zip packages and uploads them for one session chunk,
 * returning a CommandRequest that records the outcome and the ExportSteps reached. The first try
 * block validates the session against the server's display options and CAD-file rules. It then
 * optionally builds one model package (rooms, 3D scene, properties, grids, family instances,
 * manifest) and one package per changed view or sheet. Finally it stamps shared project data on
 * every package and zips each one. The second try block reads each archive into a DocumentRecord,
 * reserves upload slots and sends everything in one ExecuteUpload call. Failures from either block
 * are logged and mapped to an ExportState instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Xml.Linq;
using App.Assets.Columns;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Exceptions;
using Calbedex.Plugins.Core.RPC;

public sealed partial class CyneLinExport
{
	/// <summary>
	/// Returns early with Aborted when the user declines a dialog and with Failed for validation,
	/// quota or exception cases. A successful run returns CommandRequest.Create with COMPLETE as
	/// the last step. options is assigned a fresh DisplayOptions first, so callers always get a
	/// non-null value, even on early failure.
	/// </summary>
	private static CommandRequest ExportProject(
		UploadSession session,
		List<XElement> extraElements,
		Vector3 origin,
		double rotation,
		Vector3 surveyPoint,
		string identifier,
		bool showMessages,
		out DisplayOptions options,
		bool regenerate
	)
	{
		// Logging is wired up before any export work, so traces from the export helpers reach
		// Logger.WriteTrace.
		TempFiles.CleanupStaleSessions();
		LoggingBridge.SetLogWriter(new Action<MethodBase, string>(Logger.WriteTrace));
		Logger.Status(StringResolver.Resolve(539621022), null);

		Document document = session.GetDocument();

		if (regenerate)
		{
			// Regeneration must happen before any geometry is read; the same flag is also passed
			// on to ExportScene.
			document.Regenerate();
		}

		// The UTF-8 bytes of the session token are passed to each exporter that writes files
		// (rooms, properties, grids and sheets).
		byte[] keyBytes = Encoding.UTF8.GetBytes(session.sessionToken);

		string fileName = GetDocumentFileName(document);

		FileLogger.Info(string.Format(StringResolver.Resolve(539528592), session.retryCount, session.chunkIndex, fileName, session.modelGeneration), null);

		options = new DisplayOptions();

		int complexity = 0;
		int roomCount = 0;
		int roomIssueCount = 0;
		double exportSeconds = 0d;
		string additionalInfo = string.Empty;
		string boundsXml = null;

		// Each stage appends its ExportStep before it runs, so a failed result reports the stage
		// that was reached.
		List<ExportStep> operationsPerformed = new List<ExportStep>();
		List<ExportOptions2> sheetOptions = new List<ExportOptions2>();
		Dictionary<long, LevelUserEntry> levelsById = new Dictionary<long, LevelUserEntry>();
		List<LevelUserEntry> levels = new List<LevelUserEntry>();

		// This query is lazy, so it is enumerated twice: once for validation and once again at
		// upload time. It takes pending view changes first, then item changes, filtered by a
		// shared predicate.
		IEnumerable<UploadSession.ExportItem> activeItems = session.pendingChanges.Concat(session.itemChanges).Where(DelegateCache.Instance.IsDeletedEntity);

		Dictionary<string, string> dirtyWorksetLogMessages = new Dictionary<string, string>();
		Dictionary<string, string> excludedWorksetLogMessages = new Dictionary<string, string>();
		Dictionary<string, string> rvtOutIdBySheetUniqueId = new Dictionary<string, string>();

		// Stays null unless autoCreateFolders is set. Later code compares builders to it by
		// reference to pick out the model package.
		ExportFile roomsPackageBuilder = null;
		List<ExportFile> packageBuilders = new List<ExportFile>();
		bool hasCadFiles = false;

		try
		{
			DocumentService service = session.CreateUploadRequest();

			// A null result means the server returned no options for this retry/chunk, and the
			// export stops before anything is written.
			options = service.GetDisplayOptions(session.retryCount, session.chunkIndex);

			if (options == null)
			{
				FileLogger.Error(StringResolver.Resolve(539528654), null);
				return CommandRequest.CreateWithKind(ExportState.Failed, StringResolver.Resolve(539611070), operationsPerformed, additionalInfo);
			}

			string incompatibilityMessage;

			if (CheckIncompatibility(session, options, out incompatibilityMessage))
			{
				// Only the step is recorded here; incompatibilityMessage from CheckIncompatibility
				// becomes the failure text.
				operationsPerformed.Add(ExportStep.EXPORTVIEWS);
				return CommandRequest.CreateWithKind(ExportState.Failed, incompatibilityMessage, operationsPerformed, additionalInfo);
			}

			if (session.boxCadSettings != null)
			{
				if (session.boxCadSettings.UploadAllHiddden)
				{
					FileLogger.Info(StringResolver.Resolve(539528474), null);

					// Replaces any CAD file list already on the session with a freshly collected
					// one.
					session.boxCadFiles = CollectCadFiles(session);
				}
				FileLogger.Info(StringResolver.Resolve(539560046), null);

				List<string> errorMsgs = ValidateProject(
					session,
					activeItems
						.Select(item => item.Source)
						.ToList()
				);

				// Outside test mode, any validation message stops the export: with a dialog and
				// Aborted when showMessages is set, otherwise Failed. In test mode, the export
				// continues only when the single message is one specific resolved string. For
				// example, two identical messages still fail, because Count > 1.
				if (errorMsgs != null && CollectionHelpers.HasItems(errorMsgs))
				{
					if (!session.credentials.IsTestMode())
					{
						if (showMessages)
						{
							MessageBox.Show(StringResolver.Resolve(539528560) + string.Join(StringResolver.Resolve(539593483), errorMsgs), StringResolver.Resolve(539528857));

							return CommandRequest.CreateWithKind(ExportState.Aborted, string.Join(StringResolver.Resolve(539593483), errorMsgs), operationsPerformed, additionalInfo);
						}

						return CommandRequest.CreateWithKind(ExportState.Failed, string.Join(StringResolver.Resolve(539593483), errorMsgs), operationsPerformed, additionalInfo);
					}

					if (errorMsgs.Count > 1 || !errorMsgs.Contains(StringResolver.Resolve(539585846)))
					{
						if (showMessages)
						{
							MessageBox.Show(StringResolver.Resolve(539528560) + string.Join(StringResolver.Resolve(539593483), errorMsgs), StringResolver.Resolve(539528857));

							return CommandRequest.CreateWithKind(ExportState.Aborted, string.Join(StringResolver.Resolve(539593483), errorMsgs), operationsPerformed, additionalInfo);
						}

						return CommandRequest.CreateWithKind(ExportState.Failed, string.Join(StringResolver.Resolve(539593483), errorMsgs), operationsPerformed, additionalInfo);
					}
				}

				hasCadFiles = CollectionHelpers.HasItems(session.boxCadFiles);

				// Project info is fetched only while session.endDate is unset. Storing Item1 there
				// means a later call on the same session skips this lookup. A non-null Item2 is an
				// error text and stops the export.
				if (hasCadFiles && session.boxCadSettings.ShowUploadLogTextBox && !session.endDate.HasValue)
				{
					Tuple<EntityId?, string> projectInfo = GetProjectInfo(session, session.comment);

					if (projectInfo.Item2 != null)
					{
						if (showMessages)
						{
							MessageBox.Show(projectInfo.Item2, StringResolver.Resolve(539528857));
							return CommandRequest.CreateWithKind(ExportState.Aborted, projectInfo.Item2, operationsPerformed, additionalInfo);
						}

						return CommandRequest.CreateWithKind(ExportState.Failed, projectInfo.Item2, operationsPerformed, additionalInfo);
					}

					session.endDate = projectInfo.Item1;
				}
			}

			//
			// Export model
			//

			FileLogger.Info(StringResolver.Resolve(539528383), null);

			if (session.autoCreateFolders)
			{
				roomsPackageBuilder = new ExportFile();

				// The room export runs only when the session is not cancelled and includeLinks is
				// set. Its file is added only if one was produced and at least one room was
				// counted.
				if (!session.isCancelled && session.includeLinks)
				{
					roomsPackageBuilder.ExportForRevit = true;

					operationsPerformed.Add(ExportStep.EXPORTROOMS);

					FileLogger.Info(StringResolver.Resolve(539528351), null);

					string logMessage;

					FileReference roomFile = ExecuteExport(
						document,
						keyBytes,
						roomsPackageBuilder.WorkingDirectory(),
						session.reviewer,
						session.GetLevelNames(),
						session.description,
						out exportSeconds,
						out logMessage,
						out roomCount,
						out roomIssueCount,
						XyzConversions.ToXyz(surveyPoint)
					);

					if (roomFile != null && roomCount > 0)
					{
						roomsPackageBuilder.Files.Add(roomFile);
					}

					additionalInfo += logMessage;
				}

				// A missing lastModifiedId, or an element that is not a View3D, gives null. In
				// that case the whole 3D/properties/manifest branch is skipped.
				View3D view3D = session.lastModifiedId.HasValue ? session.GetDocument().GetElement(ElementIdExtensions.ToElementId(session.lastModifiedId.Value)) as View3D : null;

				if (view3D != null)
				{
					roomsPackageBuilder.ExportForRevit = true;

					CategoryIdResolver categoryResolver = new CategoryIdResolver();

					operationsPerformed.Add(ExportStep.EXPORT3D);

					FileLogger.Info(StringResolver.Resolve(539528329) + view3D.Name + StringResolver.Resolve(539592916), null);

					string cadFileName = StringResolver.Resolve(539528430);

					// The same face cache is shared by ExportScene and ExportSheetBundle, and the
					// same categoryResolver is used by the scene, properties and instance
					// exporters. Both must outlive all three calls.
					SolidFaceCache faceCache = new SolidFaceCache(XyzConversions.ToXyz(surveyPoint));

					SceneExporter sceneExporter = new SceneExporter();
					sceneExporter.KeyProvider = categoryResolver;

					double computeSec = 0d;

					// ExportScene fills this list. ComputeOrientedBounds then turns it into
					// boundsText for the manifest and boundsXml for the model's upload record.
					List<XYZ> roomCentroids = new List<XYZ>();

					complexity = sceneExporter.ExportScene(
						document,
						Path.Combine(roomsPackageBuilder.WorkingDirectory(), cadFileName),
						false,
						regenerate,
						view3D,
						out computeSec,
						roomCentroids,
						1f,
						XyzConversions.ToXyz(surveyPoint),
						faceCache
					);

					if (faceCache.FailureCount > 0)
					{
						FileLogger.Info(StringResolver.Resolve(539528414) + faceCache.FailureCount.ToString() + StringResolver.Resolve(539528403), null);
					}

					FileLogger.Info(StringResolver.Resolve(539528233), null);

					string boundsText;
					ComputeOrientedBounds(roomCentroids, -surveyPoint, 0.5, origin, rotation, out boundsText, out boundsXml);

					// The model's own box is parsed with 20 as the second argument, while the
					// other chunks' boxes below are parsed with 0.
					BoundingBox modelBounds = ParseBoxFromXml(boundsXml, 20d);

					if (showMessages)
					{
						FileLogger.Info(StringResolver.Resolve(539528210), null);

						int boxcadFilesInside = 0;
						int boxcadFilesNotInside = 0;

						// Counts how many other chunks (with a non-empty layout version) have a
						// box that overlaps this model. A layout that fails to parse is skipped
						// and counted in neither total.
						foreach (ViewExportSettings otherSettings in service.GetViewSettings(session.retryCount))
						{
							if (session.chunkIndex != otherSettings.GetNumber())
							{
								if (!string.IsNullOrEmpty(otherSettings.GetLayout()?.GetVersion()))
								{
									try
									{
										BoundingBox potentialOverlay = ParseBoxFromXml(otherSettings.GetLayout().GetVersion(), 0d);

										if (modelBounds.Overlaps(potentialOverlay))
										{
											boxcadFilesInside++;
										}
										else
										{
											boxcadFilesNotInside++;
										}
									}
									catch (Exception) { }
								}
							}
						}

						// The prompt appears only when at least one other chunk was checked and
						// none overlapped. Answering Yes aborts with no step list.
						if (boxcadFilesNotInside > 0 && boxcadFilesInside == 0 && MessageBox.Show(StringResolver.Resolve(539528303), StringResolver.Resolve(539526100), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
						{
							return CommandRequest.CreateWithKind(ExportState.Aborted, StringResolver.Resolve(539526080), null, null);
						}
					}

					operationsPerformed.Add(ExportStep.VALIDATION_COMPLEXITY);

					FileLogger.Info(StringResolver.Resolve(539525931), null);

					// A fixed ceiling of 120,000,000 applies before the per-account quota is
					// checked.
					if (complexity > 120000000)
					{
						return CommandRequest.CreateWithKind(ExportState.Failed, LabelFormatter.FormatNumber(complexity), operationsPerformed, additionalInfo);
					}

					// Quota check. For example, complexity 30,000 with 80,000 used and a 100,000
					// maximum gives 110,000 > 100,000. The reported overshoot is then
					// Ceiling(110,000 × 100 / 100,000 − 100) = 10.
					if (complexity + options.GetUsedBuildingPolygons() > options.GetMaxBuildingPolygons())
					{
						return CommandRequest.CreateWithKind(ExportState.Failed, string.Format(StringResolver.Resolve(539525903), Math.Ceiling((complexity + options.GetUsedBuildingPolygons()) * 100d / options.GetMaxBuildingPolygons() - 100d)) + StringResolver.Resolve(539593483) + string.Format(StringResolver.Resolve(539525977), options.GetMaxBuildingPolygons()) + StringResolver.Resolve(539593483) + string.Format(StringResolver.Resolve(539525792), options.GetUsedBuildingPolygons()) + StringResolver.Resolve(539593483) + string.Format(StringResolver.Resolve(539525886), complexity) + StringResolver.Resolve(539525854), operationsPerformed, additionalInfo);
					}

					//
					// create properties file
					//

					operationsPerformed.Add(ExportStep.PROPERTIES);

					FileLogger.Info(StringResolver.Resolve(539525708), null);

					FileReference propertiesFile = ExportSheetBundle(document, keyBytes, roomsPackageBuilder.WorkingDirectory(), categoryResolver, view3D, faceCache);

					roomsPackageBuilder.Files.Add(propertiesFile);

					//
					// create grids and levels file
					//

					try
					{
						// Grid and level export errors are logged only; the model package is still
						// built without that file.
						FileLogger.Info(StringResolver.Resolve(539525553), null);

						LabelProvider2 gridFile = ExportGridsAndLevels(document, roomsPackageBuilder.WorkingDirectory(), keyBytes, surveyPoint);

						if (gridFile != null)
						{
							roomsPackageBuilder.Files.Add(gridFile);
						}
					}
					catch (Exception e)
					{
						FileLogger.Error(e.Message, e);
					}

					//
					// family instances
					//

					int failedInstances;

					// Instances that fail are counted and logged, and the rest are still written.
					// A null file is simply left out.
					FileReference instanceFile = FamilyInstanceExporter.ExportFamilyInstanceGeometry(document, roomsPackageBuilder.WorkingDirectory(), categoryResolver, view3D, surveyPoint, out failedInstances);

					if (failedInstances > 0)
					{
						FileLogger.Error(StringResolver.Resolve(539528414) + failedInstances.ToString() + StringResolver.Resolve(539525531), null);
					}

					if (instanceFile != null)
					{
						roomsPackageBuilder.Files.Add(instanceFile);
					}

					//
					// manifest
					//

					int entryCount = categoryResolver.EntryCount();

					// 16,777,216 is 2^24. Reaching it shows a dialog but does not stop the export.
					if (entryCount >= 16777216)
					{
						TaskDialog.Show(StringResolver.Resolve(539613452), StringResolver.Resolve(539612184));
					}

					ManifestItem manifest = new ManifestItem(cadFileName, entryCount, complexity, computeSec, boundsText);

					manifest.IsPlaceholder = true;

					// Before the manifest is added, no existing file may match this predicate. The
					// upload loop later relies on at most one matching entry per package.
					if (roomsPackageBuilder.Files.Any(DelegateCache.Instance.CheckEntryFlag))
					{
						throw new Exception(StringResolver.Resolve(539525605) + roomsPackageBuilder.Identifier + StringResolver.Resolve(539525583) + roomsPackageBuilder.Files.First(DelegateCache.Instance.CheckEntryState).Path + StringResolver.Resolve(539525409) + manifest.Path);
					}

					roomsPackageBuilder.Files.Add(manifest);

					// The manifest path becomes the archive name. The upload stage combines it
					// with the working directory to find the file it sends.
					roomsPackageBuilder.archiveFileName = manifest.Path;

					XElement viewInformation = new XElement(StringResolver.Resolve(539525388));

					viewInformation.SetAttributeValue(StringResolver.Resolve(539525388), view3D.Name);
					viewInformation.SetAttributeValue(StringResolver.Resolve(539525377), view3D.DetailLevel);

					roomsPackageBuilder.ExtraElements.Add(viewInformation);
				}
				else
				{
					// Without a 3D view, the model record is uploaded with complexity 0 and no
					// bounds.
					complexity = 0;
					FileLogger.Warn(StringResolver.Resolve(539525487), null);
				}

				// Exactly one CAD file must match the alternate predicate, or Single throws and
				// the generic handler returns Failed. The published path runs only once per
				// session, because it sets isSelectedForUpload. With neither available, the model
				// export fails.
				if (hasCadFiles && session.boxCadFiles.Exists(DelegateCache.Instance.CheckBoxFileModel))
				{
					BoxCADFile boxCadFile = session.boxCadFiles.Single(DelegateCache.Instance.CheckBoxFileModelAlt);

					ExcludedItem metadataFile = WriteBoxUploadMetadata(roomsPackageBuilder.WorkingDirectory(), boxCadFile, null, session.endDate, session.startDate);

					roomsPackageBuilder.Files.Add(metadataFile);
				}
				else if (session.isPublished && !session.isSelectedForUpload)
				{
					ExcludedItem metadataFile = WriteFmMetadata(roomsPackageBuilder.WorkingDirectory(), session);

					roomsPackageBuilder.Files.Add(metadataFile);

					session.isSelectedForUpload = true;
				}
				else
				{
					return CommandRequest.CreateWithKind(ExportState.Failed, StringResolver.Resolve(539525460), operationsPerformed, additionalInfo);
				}

				roomsPackageBuilder.Identifier = identifier;
				// ProjectAddress starts as the view's UniqueId or empty. The packaging loop later
				// appends serialized manifest data to it.
				roomsPackageBuilder.ProjectAddress = view3D != null ? view3D.UniqueId : string.Empty;

				packageBuilders.Add(roomsPackageBuilder);
			}

			Dictionary<string, string> publishedHashBySource = new Dictionary<string, string>();

			if (session.isExportEnabled)
			{
				// Fetches a second upload request to read hashes already published for this chunk.
				// Add throws on a duplicate source, which the generic handler turns into Failed.
				UploadSelection selection = session.CreateUploadRequest().GetUploadSelection(session.retryCount, session.chunkIndex);

				foreach (DocumentInfo info in selection.GetFiles().Concat(selection.GetFolders()))
				{
					string publishedHash = ExtractXmlAttribute(info.GetAuthor());

					if (publishedHash != null)
					{
						publishedHashBySource.Add(info.GetSource(), publishedHash);
					}
				}
			}

			//
			// Export 2D
			//

			if (!session.isCancelled)
			{
				if (session.itemChanges.Count > 0 || session.pendingChanges.Count > 0)
				{
					if (session.pendingChanges.Count > 0)
					{
						operationsPerformed.Add(ExportStep.EXPORTVIEWS);
					}
					if (session.itemChanges.Count > 0)
					{
						operationsPerformed.Add(ExportStep.EXPORTSHEETS);
					}
					FileLogger.Info(StringResolver.Resolve(539525372) + session.secondaryLink?.ToString() + StringResolver.Resolve(539525347) + session.primaryLink?.ToString() + StringResolver.Resolve(539592916), null);

					// Deleted entries are skipped. Sheets are exported with secondaryLink and
					// other views with primaryLink.
					foreach (UploadSession.ExportItem item in session.pendingChanges.Concat(session.itemChanges))
					{
						BoxFileMatcher matcher = new BoxFileMatcher();
						matcher.Target = item;

						if (matcher.Target.State == UploadSession.ExportItem.EntryState.Delete)
						{
							continue;
						}

						FileLinkInfo linkInfo = document.GetElement(ElementIdExtensions.ToElementId(matcher.Target.ViewId)) is ViewSheet ? session.secondaryLink : session.primaryLink;

						ExportFile viewPackageBuilder = new ExportFile();

						string compoundReportEntry = string.Empty;

						// Each item needs a matching CAD file, unless the session is published. A
						// single item without one fails the whole export.
						if (!(hasCadFiles && session.boxCadFiles.Exists(matcher.MatchesExternalId)) && !session.isPublished)
						{
							return CommandRequest.CreateWithKind(ExportState.Failed, StringResolver.Resolve(539525460), operationsPerformed, additionalInfo);
						}

						// ExportSheet fills sheetOptions, levels and levelsById, and may add an
						// entry keyed by item Key to the dirty/excluded workset maps. It also sets
						// compoundReportEntry, which serves as the item's hash.
						ExportSheet(
							matcher.Target,
							viewPackageBuilder,
							session,
							linkInfo,
							keyBytes,
							origin,
							rotation,
							sheetOptions,
							levels,
							levelsById,
							ref dirtyWorksetLogMessages,
							ref compoundReportEntry,
							publishedHashBySource,
							ref excludedWorksetLogMessages
						);

						// An item is packaged only when it has no dirty-workset entry and its hash
						// differs from the published one. An unchanged item, where the hash equals
						// the published hash, adds nothing.
						if (!dirtyWorksetLogMessages.ContainsKey(matcher.Target.Key))
						{
							if (!publishedHashBySource.ContainsKey(matcher.Target.Source) || !(publishedHashBySource[matcher.Target.Source] == compoundReportEntry))
							{
								viewPackageBuilder.Identifier = matcher.Target.Key;
								viewPackageBuilder.ProjectAddress = null;

								// Only a positive ReferencedId gives the package a ProjectAddress;
								// otherwise it stays null before manifest data is appended.
								if (matcher.Target.ReferencedId.HasValue && matcher.Target.ReferencedId.Value > 0L)
								{
									viewPackageBuilder.ProjectAddress = document.GetElement(ElementIdExtensions.ToElementId(matcher.Target.ReferencedId.Value)).UniqueId;
								}

								// Keys must be unique across items. A duplicate makes Add throw,
								// and the generic handler then fails the export.
								rvtOutIdBySheetUniqueId.Add(viewPackageBuilder.Identifier, compoundReportEntry);

								packageBuilders.Add(viewPackageBuilder);
							}
						}
					}
				}
			}

			if (dirtyWorksetLogMessages.Count > 0 & showMessages)
			{
				string dirtyWorksetDialogMessage = string.Empty;
				// One message is wrapped as a single entry and several are joined into a list.
				// Choosing Cancel aborts the whole export.
				if (dirtyWorksetLogMessages.Count == 1)
				{
					dirtyWorksetDialogMessage = StringResolver.Resolve(539525326) + dirtyWorksetLogMessages.Values.First() + StringResolver.Resolve(539525178);
				}
				else if (dirtyWorksetLogMessages.Count > 1)
				{
					dirtyWorksetDialogMessage = StringResolver.Resolve(539525160) + string.Join(StringResolver.Resolve(539561653), dirtyWorksetLogMessages.Values) + StringResolver.Resolve(539525139);
				}

				if (MessageBox.Show(dirtyWorksetDialogMessage + StringResolver.Resolve(539525120), StringResolver.Resolve(539527095), MessageBoxButton.OKCancel) != MessageBoxResult.OK)
				{
					return CommandRequest.CreateWithKind(ExportState.Aborted, StringResolver.Resolve(539527075), null, null);
				}
			}

			// Sheet levels are only reassigned when the display options allow levels. Otherwise the
			// levels collected by ExportSheet are used as they are.
			if (options.GetLevelsAllowed())
			{
				AssignSheetLevels(session, sheetOptions, levelsById, out levels);
			}

			operationsPerformed.Add(ExportStep.PACKAGING);

			// Every package, model and views alike, receives the same name, token, placement and
			// level list before it is zipped. View packages get their stored hash serialized into
			// ProjectAddress, while the model package gets SerializeManifest(null).
			foreach (ExportFile packageBuilder in packageBuilders)
			{
				packageBuilder.ProjectName = fileName;
				packageBuilder.ExtraElements.AddRange(extraElements);
				packageBuilder.ProjectCode = session.sessionToken;
				packageBuilder.Origin = origin;
				packageBuilder.Rotation = rotation;
				packageBuilder.SurveyPoint = surveyPoint;
				packageBuilder.Levels = levels;

				if (rvtOutIdBySheetUniqueId.ContainsKey(packageBuilder.Identifier))
				{
					packageBuilder.ProjectAddress += session.SerializeManifest(rvtOutIdBySheetUniqueId[packageBuilder.Identifier]);
				}
				else
				{
					packageBuilder.ProjectAddress += session.SerializeManifest(null);
				}
				// The label passed to PackageFiles is built from the Revit application's version
				// name and build.
				packageBuilder.PackageFiles(
					document.Application.VersionName + StringResolver.Resolve(539609530) + document.Application.VersionBuild
				);
			}

			Logger.Status(StringResolver.Resolve(539620640), null);

			long totalPackageSize = packageBuilders.Sum(x => DelegateCache.Instance.GetFileLength(x));
			// 734,003,200 bytes is 700 × 1024 × 1024. The message reports the total in megabytes
			// using integer division.
			if (totalPackageSize > 734003200L)
			{
				throw new FileSizeException(string.Format(StringResolver.Resolve(539527047), totalPackageSize / 1024L / 1024L, UploadConstants.BaseValue / 1024 / 1024));
			}

			// In test mode, packages are built and measured but never uploaded, and the result is
			// Failed with a test message.
			if (session.credentials.IsTestMode())
			{
				MessageBox.Show(StringResolver.Resolve(539526939));
				return CommandRequest.CreateWithKind(ExportState.Failed, StringResolver.Resolve(539527025), operationsPerformed, additionalInfo);
			}
		}
		catch (UploadWorkflowBase<ModelSettings>.RetryAttempt e)
		{
			Logger.Critical(e.GetType()?.ToString() + StringResolver.Resolve(539526989), e);
			return CommandRequest.CreateWithKind(ExportState.Failed, StringResolver.Resolve(539526847) + e.Message, operationsPerformed, additionalInfo);
		}
		catch (FileSizeException e)
		{
			Logger.Critical(string.Format(StringResolver.Resolve(539526901), e.GetType()), e);
			return CommandRequest.CreateWithKind(ExportState.Failed, StringResolver.Resolve(539526883) + e.Message, operationsPerformed, additionalInfo);
		}
		catch (ApiFailure e)
		{
			Logger.Critical(StringResolver.Resolve(539620589) + e.Status + StringResolver.Resolve(539593378) + e.Message, e);
			return CommandRequest.CreateWithKind(ExportState.Failed, e.Message, operationsPerformed, additionalInfo);
		}
		catch (XmlApiClientBase.CancelError e)
		{
			Logger.Critical(StringResolver.Resolve(539620589) + e.Status + StringResolver.Resolve(539593378) + e.Message, e);
			return CommandRequest.CreateWithKind(ExportState.Failed, StringResolver.Resolve(539526852), operationsPerformed, additionalInfo);
		}
		catch (MissingMemberException e)
		{
			// For a missing member, the loaded assembly names are logged instead of the exception
			// object.
			Logger.Critical(string.Format(StringResolver.Resolve(539526661), e.GetType(), e.Message, Environment.NewLine, JoinAssemblyNames()), null);
			return CommandRequest.CreateWithKind(ExportState.Failed, StringResolver.Resolve(539526558), operationsPerformed, additionalInfo);
		}
		catch (OutOfMemoryException e)
		{
			Logger.Critical(string.Format(StringResolver.Resolve(539526615), e.GetType(), e.Message), e);
			return CommandRequest.CreateWithKind(ExportState.Failed, StringResolver.Resolve(539526429), operationsPerformed, additionalInfo);
		}
		catch (Exception e)
		{
			Logger.Critical(string.Format(StringResolver.Resolve(539526615), e.GetType(), e.Message), e);
			return CommandRequest.CreateWithKind(ExportState.Failed, StringResolver.Resolve(539526295), operationsPerformed, additionalInfo);
		}

		try
		{
			Logger.Status(StringResolver.Resolve(539560002), null);
			operationsPerformed.Add(ExportStep.UPLOADING);

			List<DocumentRecord> records = new List<DocumentRecord>();
			int totalBytes = 0;

			// The archive is read fully into memory and deleted right away. A failed delete is
			// logged and does not stop the upload.
			foreach (ExportFile packageBuilder in packageBuilders)
			{
				byte[] packageBytes = File.ReadAllBytes(packageBuilder.archivePath);

				string sizePrefix = StringResolver.Resolve(539616794);
				int sizeKb = packageBytes.Length / 1024;
				FileLogger.Info(sizePrefix + sizeKb.ToString() + StringResolver.Resolve(539616976), null);

				try
				{
					File.Delete(packageBuilder.archivePath);
				}
				catch (Exception deleteException)
				{
					FileLogger.Error(StringResolver.Resolve(539526353) + packageBuilder.archivePath + StringResolver.Resolve(539526182) + deleteException.Message, deleteException);
				}

				totalBytes += packageBytes.Length;

				// A package with more than one marked entry throws here. The outer catch turns
				// that into ConnectionFailed.
				if (packageBuilder.Files.Count(DelegateCache.Instance.CheckEntryMark) > 1)
				{
					throw new Exception(StringResolver.Resolve(539616774) + packageBuilder.Identifier);
				}

				// Only the model package's record carries boundsXml and the complexity, issue and
				// room counts. Records are added in the same order as packageBuilders, so
				// records[i] belongs to packageBuilders[i].
				DocumentRecord record = new DocumentRecord();
				record.Path = packageBuilder == roomsPackageBuilder ? boundsXml : null;
				record.Data = packageBytes;
				record.Name = packageBuilder.Identifier;
				record.Label = packageBuilder.ProjectAddress;
				record.Owner = packageBuilder.ExportSettings;

				records.Add(record);

				if (packageBuilder == roomsPackageBuilder)
				{
					record.Index = complexity;
					record.Version = roomIssueCount;
					record.Size = roomCount;
					record.SetFlag(true);
				}
			}

			ExportLayout layout = session.credentials.Layout;
			// The form content uses the credentials' layout encoding with a value of 20;
			// UploadClient is also given 20.
			MinuteTimeoutSetting uploadRequest = new MinuteTimeoutSetting(layout.GetEncoding(), 20);

			string errorText = string.Empty;
			ExportState state = ExportState.None;

			string projectId = session.projectId;
			layout = session.credentials.Layout;
			UploadClient uploadClient = new UploadClient(projectId, layout.Code, 20);

			string totalPrefix = StringResolver.Resolve(539616996);
			int totalKb = totalBytes / 1024;
			FileLogger.Info(totalPrefix + totalKb.ToString() + StringResolver.Resolve(539616976), null);

			try
			{
				errorText = string.Empty;
				state = ExportState.None;

				uploadClient.Connect();

				int packagesWithEntries = packageBuilders.Count(DelegateCache.Instance.HasAnyEntries);

				// One slot is reserved for each package that has entries. The loop below uses
				// slots in order for each package with a matching file, so both predicates must
				// select the same packages or the slot index runs out.
				List<string> uploadSlots = uploadClient.ReserveUploadSlots(session.uploadedCount, new ValueHolder2(packagesWithEntries));

				int slotIndex = 0;

				for (int i = 0; i < records.Count; i++)
				{
					ExportFileKey key = new ExportFileKey();
					DocumentRecord record = records[i];
					key.Scope = packageBuilders[i];

					if (key.Scope.Files.Any(key.MatchesFlag))
					{
						string archiveFile = Path.Combine(key.Scope.WorkingDirectory(), key.Scope.archiveFileName);
						string slot = uploadSlots[slotIndex];
						byte[] archiveBytes = File.ReadAllBytes(archiveFile);
						// Each archive is hashed and sent under its reserved slot, and the slot is
						// written back into that package's record as its Category.
						string hash = ContentHasher.ComputeHash(archiveBytes);

						uploadRequest.AddFileField(archiveBytes, Path.GetFileName(archiveFile), slot, hash);

						record.Category = slot;
						slotIndex++;
					}
				}

				// activeItems is enumerated again here to send the entity paths, along with the
				// session's retry, chunk, cancel and error state.
				uploadClient.ExecuteUpload(
					levels.ToList(),
					records.ToList(),
					activeItems.Select(item => DelegateCache.Instance.GetEntityPath(item)).ToList(),
					session.retryCount,
					session.chunkIndex,
					session.isCancelled,
					session.errorMessage,
					fileName,
					session.sessionToken,
					session.modelName
				);
			}
			catch (ParameterValidator.ConnectionException serviceException)
			{
				// Each handler only sets errorText and state. ExportState.None after this block
				// means the upload succeeded.
				errorText = StringResolver.Resolve(539526164);
				state = ExportState.Failed;
				FileLogger.Error(errorText + StringResolver.Resolve(539593378) + serviceException.Message, serviceException);
			}
			catch (MissingAttributeException serviceException)
			{
				errorText = StringResolver.Resolve(539526243);
				state = ExportState.InvalidData;
				FileLogger.Error(errorText + StringResolver.Resolve(539593378) + serviceException.Message, serviceException);
			}
			catch (AuthException serviceException)
			{
				errorText = StringResolver.Resolve(539526164);
				state = ExportState.Failed;
				FileLogger.Error(errorText + StringResolver.Resolve(539593378) + serviceException.Message, serviceException);
			}
			catch (ApiFailure serviceException)
			{
				errorText = StringResolver.Resolve(539614447);
				state = ExportState.Failed;
				FileLogger.Error(errorText + StringResolver.Resolve(539593378) + serviceException.Message, serviceException);
			}
			catch (ChangeDuringUploadException serviceException)
			{
				errorText = StringResolver.Resolve(539614447);
				state = ExportState.Failed;
				FileLogger.Error(errorText + StringResolver.Resolve(539593378) + serviceException.Message, serviceException);
			}
			catch (UploadInProgressException serviceException)
			{
				errorText = StringResolver.Resolve(539614447);
				state = ExportState.Failed;
				FileLogger.Error(errorText + StringResolver.Resolve(539593378) + serviceException.Message, serviceException);
			}
			catch (XmlApiClientBase.ValidationException2 serviceException)
			{
				errorText = StringResolver.Resolve(539614642);
				state = ExportState.ConnectionFailed;
				FileLogger.Error(errorText + StringResolver.Resolve(539593378) + serviceException.Message, serviceException);
			}
			catch (XmlApiClientBase.NetworkFault serviceException)
			{
				errorText = StringResolver.Resolve(539614599);
				state = ExportState.ConnectionFailed;
				FileLogger.Error(errorText + StringResolver.Resolve(539593378) + serviceException.Message, serviceException);
			}
			catch (XmlApiClientBase.CancelError serviceException)
			{
				errorText = StringResolver.Resolve(539532192);
				state = ExportState.Failed;
				FileLogger.Error(errorText + StringResolver.Resolve(539593378) + serviceException.Message, serviceException);
			}
			catch (Exception serviceException)
			{
				errorText = StringResolver.Resolve(539614599);
				state = ExportState.ConnectionFailed;
				FileLogger.Error(errorText + StringResolver.Resolve(539593378) + serviceException.Message, serviceException);
			}

			Logger.Status(StringResolver.Resolve(539532257), null);

			// Any state other than None is returned with its message, and COMPLETE is not added.
			if (state != ExportState.None)
			{
				return CommandRequest.CreateWithKind(state, errorText, operationsPerformed, additionalInfo);
			}

			operationsPerformed.Add(ExportStep.COMPLETE);
			return CommandRequest.Create(additionalInfo, operationsPerformed);
		}
		catch (Exception e)
		{
			// Anything thrown outside the inner upload handlers, such as reading or deleting
			// archives or the marked-entry check, ends as ConnectionFailed.
			FileLogger.Error(e.GetType()?.ToString() + StringResolver.Resolve(539620492), e);
			return CommandRequest.CreateWithKind(ExportState.ConnectionFailed, StringResolver.Resolve(539532229), operationsPerformed, additionalInfo);
		}
		finally
		{
			// Every package builder is disposed however the upload block exits, including early
			// returns and caught exceptions.
			foreach (ExportFile packageBuilder in packageBuilders)
			{
				packageBuilder.Dispose();
			}
		}
	}
}
