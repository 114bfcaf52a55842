/*
 * A WPF dialog that, when Return is pressed in one of its text boxes, trims the box's text and
 * splits it into tokens. It then passes the tokens to one of three methods on the handler given to
 * its constructor, chosen by the box's name, and closes. The rest of the file holds plain models
 * describing a saved view location for a comment (camera pose, clipping planes, element selection
 * and colouring), upload metadata, and an attached image. These models have no logic: each
 * property reads or writes its own backing field.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Calbedex.Plugins.Core.Client.Shared.Models;
namespace ObtaTro.Views {
	public sealed partial class ElementInputWindow : Window {
		/// <summary>
		/// Assigned once in the constructor and never replaced, so every key event routes to the
		/// same handler; it is read through GetInputHandler.
		/// </summary>
		private readonly ElementInputHandler inputHandler;

		/// <summary>
		/// The size is set before InitializeComponent, so any Height or Width set in the markup
		/// replaces these values.
		/// </summary>
		public ElementInputWindow(ElementInputHandler handler) {
			Height = 175.0;
			Width = 350.0;
			InitializeComponent();
			inputHandler = handler;
		}

		public ElementInputHandler GetInputHandler() {
			return inputHandler;
		}

		/// <summary>
		/// Only Return does anything; other keys pass through untouched because e.Handled is never
		/// set. This must be wired only to TextBox controls, since the as-cast yields null for any
		/// other sender and the next line then dereferences it.
		/// </summary>
		private void OnInputKeyDown(object sender, KeyEventArgs e) {
			if (e.Key == Key.Return) {
				TextBox textBox = sender as TextBox;
				string[] values = SplitInput(textBox.Text);
				string name = textBox.Name;
				// Routing depends on the control's Name matching a looked-up string. A box whose
				// name matches none of the three still reaches Close below without calling the
				// handler.
				if (name == EncodedStrings.Get(1955650732)) {
					GetInputHandler().HandleFirstList(values);
				}
				else if (name == EncodedStrings.Get(1955650780)) {
					GetInputHandler().HandleSecondList(values);
				}
				else if (name == EncodedStrings.Get(1955650765)) {
					// The single-value box forwards only the first token and ignores the rest. If
					// the input was empty or only whitespace, Split returns no entries, the
					// handler is skipped, and the window still closes.
					if (values.Length > 0) {
						GetInputHandler().HandleSingleValue(values[0]);
					}
				}
				// Closing happens on every Return, whichever branch ran and whether or not the
				// handler was called.
				Close();
			}
		}

		/// <summary>
		/// The text is trimmed before splitting, and RemoveEmptyEntries drops the empty pieces that
		/// adjacent or leading separators would create. With separator S, "xSSy" gives ["x", "y"]
		/// and "S" gives an empty array; the result is never null.
		/// </summary>
		private string[] SplitInput(string text) {
			text = text.Trim();
			return text.Split(new string[1] {
				EncodedStrings.Get(1955699198)
			}, StringSplitOptions.RemoveEmptyEntries);
		}
	}
}
namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad {
	/// <summary>
	/// Camera and scene state for one comment's view location. The nullable fields (Index,
	/// AspectRatio, ViewToWorldScale, BuildingId, BuildingBaseId) stay null until set, while
	/// FieldOfView is a plain double that defaults to 0.
	/// </summary>
	internal class BoxCommentLocationModel {
		private string guid;

		private PostLocationImage snapshot;

		private string snapshotCachePath;

		private int? index;

		private BoxVector3 viewPoint;

		private BoxVector3 direction;

		private BoxVector3 upVector;

		private double? aspectRatio;

		private double fieldOfView;

		private double? viewToWorldScale;

		private BoxCameraProjectionType cameraProjectionType;

		/// <summary>
		/// The list fields are not initialised here, so they are null until a caller assigns a
		/// list; consumers must check before iterating.
		/// </summary>
		private List<BoxCommentLocationModelClippingPlane> clippingPlanes;

		private List<BoxCommentLocationModelComponent> selectedElements;

		private List<BoxCommentLocationModelColoring> colorMappings;

		private List<BoxCommentLocationModelComponent> peelingElements;

		private bool elementsDefaultHidden;

		private string excessiveBcfComponentsMessage;

		private int? buildingId;

		private int? buildingBaseId;

		private string branchName;

		private ViewLocationState locationState;

		public string Guid {
			get {
				return guid;
			}
			set {
				guid = value;
			}
		}

		public PostLocationImage Snapshot {
			get {
				return snapshot;
			}
			set {
				snapshot = value;
			}
		}

		public string SnapshotCachePath {
			get {
				return snapshotCachePath;
			}
			set {
				snapshotCachePath = value;
			}
		}

		public int? Index {
			get {
				return index;
			}
			set {
				index = value;
			}
		}

		public BoxVector3 ViewPoint {
			get {
				return viewPoint;
			}
			set {
				viewPoint = value;
			}
		}

		public BoxVector3 Direction {
			get {
				return direction;
			}
			set {
				direction = value;
			}
		}

		public BoxVector3 UpVector {
			get {
				return upVector;
			}
			set {
				upVector = value;
			}
		}

		public double? AspectRatio {
			get {
				return aspectRatio;
			}
			set {
				aspectRatio = value;
			}
		}

		public double FieldOfView {
			get {
				return fieldOfView;
			}
			set {
				fieldOfView = value;
			}
		}

		public double? ViewToWorldScale {
			get {
				return viewToWorldScale;
			}
			set {
				viewToWorldScale = value;
			}
		}

		public BoxCameraProjectionType CameraProjectionType {
			get {
				return cameraProjectionType;
			}
			set {
				cameraProjectionType = value;
			}
		}

		public List<BoxCommentLocationModelClippingPlane> ClippingPlanes {
			get {
				return clippingPlanes;
			}
			set {
				clippingPlanes = value;
			}
		}

		public List<BoxCommentLocationModelComponent> SelectedElements {
			get {
				return selectedElements;
			}
			set {
				selectedElements = value;
			}
		}

		public List<BoxCommentLocationModelColoring> ColorMappings {
			get {
				return colorMappings;
			}
			set {
				colorMappings = value;
			}
		}

		public List<BoxCommentLocationModelComponent> PeelingElements {
			get {
				return peelingElements;
			}
			set {
				peelingElements = value;
			}
		}

		public bool ElementsDefaultHidden {
			get {
				return elementsDefaultHidden;
			}
			set {
				elementsDefaultHidden = value;
			}
		}

		public string ExcessiveBcfComponentsMessage {
			get {
				return excessiveBcfComponentsMessage;
			}
			set {
				excessiveBcfComponentsMessage = value;
			}
		}

		public int? BuildingId {
			get {
				return buildingId;
			}
			set {
				buildingId = value;
			}
		}

		public int? BuildingBaseId {
			get {
				return buildingBaseId;
			}
			set {
				buildingBaseId = value;
			}
		}

		public string BranchName {
			get {
				return branchName;
			}
			set {
				branchName = value;
			}
		}

		public ViewLocationState LocationState {
			get {
				return locationState;
			}
			set {
				locationState = value;
			}
		}
	}
	/// <summary>
	/// One clipping plane, given as a point on the plane and a direction vector.
	/// </summary>
	internal class BoxCommentLocationModelClippingPlane {
		private BoxVector3 location;

		private BoxVector3 direction;

		public BoxVector3 Location {
			get {
				return location;
			}
			set {
				location = value;
			}
		}

		public BoxVector3 Direction {
			get {
				return direction;
			}
			set {
				direction = value;
			}
		}
	}
	/// <summary>
	/// Pairs an element, identified by authoring-tool id and IFC GUID, with a colour kept as an
	/// unparsed string.
	/// </summary>
	internal class BoxCommentLocationModelColoring {
		private string authoringToolId;

		private string ifcGuid;

		private string color;

		public string AuthoringToolId {
			get {
				return authoringToolId;
			}
			set {
				authoringToolId = value;
			}
		}

		public string IfcGuid {
			get {
				return ifcGuid;
			}
			set {
				ifcGuid = value;
			}
		}

		public string Color {
			get {
				return color;
			}
			set {
				color = value;
			}
		}
	}
	/// <summary>
	/// Identifies one model element by up to three independent ids; nothing here requires any of
	/// them to be set.
	/// </summary>
	internal class BoxCommentLocationModelComponent {
		private string authoringToolId;

		private string ifcGuid;

		private string uniqueId;

		public string AuthoringToolId {
			get {
				return authoringToolId;
			}
			set {
				authoringToolId = value;
			}
		}

		public string IfcGuid {
			get {
				return ifcGuid;
			}
			set {
				ifcGuid = value;
			}
		}

		public string UniqueId {
			get {
				return uniqueId;
			}
			set {
				uniqueId = value;
			}
		}
	}
	/// <summary>
	/// Metadata for an upload. Each BoxId? field is null when that reference does not apply, and
	/// Properties stays null until assigned.
	/// </summary>
	internal class BoxUploadMetaData {
		private string filename;

		private BoxId? masterId;

		private BoxId? areaFileId;

		private BoxId? folderId;

		private List<KeyValueRpc_IdString> properties;

		private BoxId? statusCodeId;

		private string dbePdfFilePath;

		private BoxId? uploadLogId;

		private BoxId? selectedPackageId;

		public string Filename {
			get {
				return filename;
			}
			set {
				filename = value;
			}
		}

		public BoxId? MasterID {
			get {
				return masterId;
			}
			set {
				masterId = value;
			}
		}

		public BoxId? AreaFileID {
			get {
				return areaFileId;
			}
			set {
				areaFileId = value;
			}
		}

		public BoxId? FolderID {
			get {
				return folderId;
			}
			set {
				folderId = value;
			}
		}

		public List<KeyValueRpc_IdString> Properties {
			get {
				return properties;
			}
			set {
				properties = value;
			}
		}

		public BoxId? StatusCodeID {
			get {
				return statusCodeId;
			}
			set {
				statusCodeId = value;
			}
		}

		public string DbePdfFilePath {
			get {
				return dbePdfFilePath;
			}
			set {
				dbePdfFilePath = value;
			}
		}

		public BoxId? UploadLogID {
			get {
				return uploadLogId;
			}
			set {
				uploadLogId = value;
			}
		}

		public BoxId? SelectedPackageID {
			get {
				return selectedPackageId;
			}
			set {
				selectedPackageId = value;
			}
		}
	}
	/// <summary>
	/// An image attached to a location, carried as raw bytes plus string key/value metadata. Data
	/// hands out the stored array itself, not a copy, so changes a caller makes to the returned
	/// bytes alter this object's image.
	/// </summary>
	internal class PostLocationImage {
		private List<KeyValueStringString> metadata;

		private byte[] data;

		private PostLocationImageType type;

		private string fileName;

		private string binaryStoreGuid;

		public List<KeyValueStringString> Metadata {
			get {
				return metadata;
			}
			set {
				metadata = value;
			}
		}

		public byte[] Data {
			get {
				return data;
			}
			set {
				data = value;
			}
		}

		public PostLocationImageType Type {
			get {
				return type;
			}
			set {
				type = value;
			}
		}

		public string FileName {
			get {
				return fileName;
			}
			set {
				fileName = value;
			}
		}

		public string BinaryStoreGuid {
			get {
				return binaryStoreGuid;
			}
			set {
				binaryStoreGuid = value;
			}
		}
	}
}
