namespace Calbedex.Plugins.Core.RPC {
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	/// <summary>
	/// Holds one comment's camera, clipping and element state as plain fields. No setter checks its
	/// value, so null, empty lists, zero and negative numbers are all stored unchanged, and a fresh
	/// instance has null references, null nullables, 0 for FieldOfView and false for
	/// ElementsDefaultHidden.
	/// </summary>
	public class BoxCommentLocationModel {
		/// <summary>
		/// Kommentar guid.
		/// </summary>
		private string guid;

		/// <summary>
		/// Skærmbillede.
		/// </summary>
		private PostLocationImage snapshot;

		/// <summary>
		/// Sti til lokal snapshot.
		/// </summary>
		private string snapshotCachePath;

		/// <summary>
		/// Placering i listen.
		/// </summary>
		private Nullable<int> index;

		/// <summary>
		/// Lokation i 3D
		/// </summary>
		private bjx viewPoint;

		/// <summary>
		/// Retningsvektor
		/// </summary>
		private bjx direction;

		/// <summary>
		/// Op vektor.
		/// </summary>
		private bjx upVector;

		/// <summary>
		/// Display højde/bredde
		/// </summary>
		private Nullable<double> aspectRatio;

		/// <summary>
		/// Field of view.
		/// </summary>
		private double fieldOfView;

		/// <summary>
		/// Scalefactor
		/// </summary>
		private Nullable<double> viewToWorldScale;

		/// <summary>
		/// Kameratype.
		/// </summary>
		private CameraProjectionTypeEnum cameraProjectionType;

		/// <summary>
		/// Klipningsplaner.
		/// </summary>
		private List<BoxCommentLocationModelClippingPlane> clippingPlanes;

		/// <summary>
		/// Valgte elementer
		/// </summary>
		private List<BoxCommentLocationModelComponent> selectedElements;

		/// <summary>
		/// Mappning af farver.
		/// </summary>
		private List<BoxCommentLocationModelColoring> colorMappings;

		/// <summary>
		/// Elementer der peeles.
		/// </summary>
		private List<BoxCommentLocationModelComponent> peelingElements;

		/// <summary>
		/// Er elementerne skjulte som standard?
		/// </summary>
		private bool elementsDefaultHidden;

		/// <summary>
		/// Besked om for mange BCF-komponenter.
		/// </summary>
		private string excessiveBCFComponentsMessage;

		/// <summary>
		/// Bygnings ID.
		/// </summary>
		private Nullable<int> buildingID;

		/// <summary>
		/// Byggeteknisk ID.
		/// </summary>
		private Nullable<int> buildingBaseID;

		/// <summary>
		/// Branch name.
		/// </summary>
		private string branchName;

		/// <summary>
		/// Lokationstilstand.
		/// </summary>
		private ViewLocationState locationState;

		/// <summary>
		/// Kommentar guid.
		/// </summary>
		public string Guid {
			get {
				return guid;
			}
			set {
				guid = value;
			}
		}

		/// <summary>
		/// Skærmbillede.
		/// </summary>
		public PostLocationImage Snapshot {
			get {
				return snapshot;
			}
			set {
				snapshot = value;
			}
		}

		/// <summary>
		/// Sti til lokal snapshot.
		/// </summary>
		public string SnapshotCachePath {
			get {
				return snapshotCachePath;
			}
			set {
				snapshotCachePath = value;
			}
		}

		/// <summary>
		/// Placering i listen.
		/// </summary>
		public Nullable<int> Index {
			// Null means no position in the list has been assigned, which differs from position 0.
			get {
				return index;
			}
			set {
				index = value;
			}
		}

		/// <summary>
		/// Lokation i 3D
		/// </summary>
		public bjx ViewPoint {
			// ViewPoint, Direction and UpVector are stored as given. Nothing checks that the
			// vectors are non-null, normalised or perpendicular.
			get {
				return viewPoint;
			}
			set {
				viewPoint = value;
			}
		}

		/// <summary>
		/// Retningsvektor
		/// </summary>
		public bjx Direction {
			get {
				return direction;
			}
			set {
				direction = value;
			}
		}

		/// <summary>
		/// Op vektor.
		/// </summary>
		public bjx UpVector {
			get {
				return upVector;
			}
			set {
				upVector = value;
			}
		}

		/// <summary>
		/// Display højde/bredde
		/// </summary>
		[DataMember(IsRequired = false)]
		public Nullable<double> AspectRatio {
			// Null leaves the aspect ratio unset, which differs from 0. Any division by this value
			// needs a null check first.
			get {
				return aspectRatio;
			}
			set {
				aspectRatio = value;
			}
		}

		/// <summary>
		/// Field of view.
		/// </summary>
		public double FieldOfView {
			// Unlike AspectRatio and ViewToWorldScale this is a plain double, so an unset value
			// reads as 0 rather than null.
			get {
				return fieldOfView;
			}
			set {
				fieldOfView = value;
			}
		}

		/// <summary>
		/// Scalefactor
		/// </summary>
		public Nullable<double> ViewToWorldScale {
			// Null means no scale was given, and 0 is a real stored value, so readers must tell
			// the two apart.
			get {
				return viewToWorldScale;
			}
			set {
				viewToWorldScale = value;
			}
		}

		/// <summary>
		/// Kameratype.
		/// </summary>
		public CameraProjectionTypeEnum CameraProjectionType {
			// Defaults to the enum's zero value when never assigned.
			get {
				return cameraProjectionType;
			}
			set {
				cameraProjectionType = value;
			}
		}

		/// <summary>
		/// Klipningsplaner.
		/// </summary>
		public List<BoxCommentLocationModelClippingPlane> ClippingPlanes {
			// The getter returns the stored list itself, not a copy, so adding or removing planes
			// through it changes this model directly.
			get {
				return clippingPlanes;
			}
			// The setter keeps the caller's list reference, so the caller and this model share one
			// list. Null is accepted, so readers must handle a missing list as well as an empty
			// one.
			set {
				clippingPlanes = value;
			}
		}

		/// <summary>
		/// Valgte elementer
		/// </summary>
		public List<BoxCommentLocationModelComponent> SelectedElements {
			// As with ClippingPlanes, the same list instance is returned, so editing it changes
			// the selection held here.
			get {
				return selectedElements;
			}
			set {
				selectedElements = value;
			}
		}

		/// <summary>
		/// Mappning af farver.
		/// </summary>
		public List<BoxCommentLocationModelColoring> ColorMappings {
			// Each entry pairs a component id with a colour string, and the string is stored
			// without checking its format. Null and an empty list are both possible.
			get {
				return colorMappings;
			}
			set {
				colorMappings = value;
			}
		}

		/// <summary>
		/// Elementer der peeles.
		/// </summary>
		public List<BoxCommentLocationModelComponent> PeelingElements {
			// This list has the same element type as SelectedElements, so the two can hold the
			// same components. Nothing here stops the same component from sitting in both lists or
			// appearing twice in one.
			get {
				return peelingElements;
			}
			set {
				peelingElements = value;
			}
		}

		/// <summary>
		/// Er elementerne skjulte som standard?
		/// </summary>
		public bool ElementsDefaultHidden {
			// Defaults to false, which matters when an instance is built without setting it.
			get {
				return elementsDefaultHidden;
			}
			set {
				elementsDefaultHidden = value;
			}
		}

		/// <summary>
		/// Besked om for mange BCF-komponenter.
		/// </summary>
		public string ExcessiveBCFComponentsMessage {
			get {
				return excessiveBCFComponentsMessage;
			}
			set {
				excessiveBCFComponentsMessage = value;
			}
		}

		/// <summary>
		/// Bygnings ID.
		/// </summary>
		public Nullable<int> BuildingID {
			// BuildingID and BuildingBaseID are set independently, so either may be null while the
			// other has a value.
			get {
				return buildingID;
			}
			set {
				buildingID = value;
			}
		}

		/// <summary>
		/// Byggeteknisk ID.
		/// </summary>
		public Nullable<int> BuildingBaseID {
			get {
				return buildingBaseID;
			}
			set {
				buildingBaseID = value;
			}
		}

		/// <summary>
		/// Branch name.
		/// </summary>
		[DataMember(IsRequired = false)]
		public string BranchName {
			get {
				return branchName;
			}
			set {
				branchName = value;
			}
		}

		/// <summary>
		/// Lokationstilstand.
		/// </summary>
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
	/// Plan til brug i klipning.
	/// </summary>
	public class BoxCommentLocationModelClippingPlane {
		/// <summary>
		/// Position
		/// </summary>
		private bjx location;

		/// <summary>
		/// Retning
		/// </summary>
		private bjx direction;

		/// <summary>
		/// Position
		/// </summary>
		public bjx Location {
			// Both members of a plane are set separately, so one can be null while the other has a
			// value.
			get {
				return location;
			}
			set {
				location = value;
			}
		}

		/// <summary>
		/// Retning
		/// </summary>
		public bjx Direction {
			get {
				return direction;
			}
			set {
				direction = value;
			}
		}
	}

	/// <summary>
	/// Style som tildeles en komponent.
	/// </summary>
	public class BoxCommentLocationModelColoring {
		/// <summary>
		/// Id i Forfatterens model.
		/// </summary>
		private string authoringToolID;

		/// <summary>
		/// IFC Guid.
		/// </summary>
		private string ifcGuid;

		/// <summary>
		/// Farve.
		/// </summary>
		private string color;

		/// <summary>
		/// Id i Forfatterens model.
		/// </summary>
		[DataMember(IsRequired = false)]
		public string AuthoringToolID {
			// AuthoringToolID and IfcGuid are independent strings, so either or both can be null.
			get {
				return authoringToolID;
			}
			set {
				authoringToolID = value;
			}
		}

		/// <summary>
		/// IFC Guid.
		/// </summary>
		public string IfcGuid {
			get {
				return ifcGuid;
			}
			set {
				ifcGuid = value;
			}
		}

		/// <summary>
		/// Farve.
		/// </summary>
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
	/// Komponent uden yderligere data.
	/// </summary>
	public class BoxCommentLocationModelComponent {
		/// <summary>
		/// Id i Forfatterens model.
		/// </summary>
		private string authoringToolID;

		/// <summary>
		/// IFC Guid.
		/// </summary>
		private string ifcGuid;

		/// <summary>
		/// Id i Viewer.
		/// </summary>
		private string uniqueID;

		/// <summary>
		/// Id i Forfatterens model.
		/// </summary>
		[DataMember(IsRequired = false)]
		public string AuthoringToolID {
			get {
				return authoringToolID;
			}
			set {
				authoringToolID = value;
			}
		}

		/// <summary>
		/// IFC Guid.
		/// </summary>
		public string IfcGuid {
			get {
				return ifcGuid;
			}
			set {
				ifcGuid = value;
			}
		}

		/// <summary>
		/// Id i Viewer.
		/// </summary>
		public string UniqueID {
			// Stored as a string, so it is compared by text and no format is enforced.
			get {
				return uniqueID;
			}
			set {
				uniqueID = value;
			}
		}
	}

	/// <summary>
	/// Et programobjekt der indeholder metadata til upload.
	/// </summary>
	public class BoxUploadMetaData {
		/// <summary>
		/// Filnavn på filen.
		/// </summary>
		private string filename;

		/// <summary>
		/// Master ID.
		/// </summary>
		private bfu? masterID;

		/// <summary>
		/// ID på arealfilen.
		/// </summary>
		private bfu? areaFileID;

		/// <summary>
		/// ID på den mappe filen skal placeres i.
		/// </summary>
		private bfu? folderID;

		/// <summary>
		/// Egenskaber på den uploadede fil.
		/// </summary>
		private List<KeyValueRPC_IDString> properties;

		/// <summary>
		/// Statuskode ID.
		/// </summary>
		private bfu? statusCodeID;

		/// <summary>
		/// Sti til PDF-fil.
		/// </summary>
		private string dbePdfFilePath;

		/// <summary>
		/// Upload log ID.
		/// </summary>
		private bfu? uploadLogID;

		/// <summary>
		/// ID på den valgte pakke.
		/// </summary>
		private bfu? selectedPackageID;

		/// <summary>
		/// Filnavn på filen.
		/// </summary>
		public string Filename {
			// The file name is stored as given, with no check for null, empty text or invalid
			// characters.
			get {
				return filename;
			}
			set {
				filename = value;
			}
		}

		/// <summary>
		/// Master ID.
		/// </summary>
		public bfu? MasterID {
			// Every id on the upload metadata is a nullable bfu, and null means the id was not
			// given.
			get {
				return masterID;
			}
			set {
				masterID = value;
			}
		}

		/// <summary>
		/// ID på arealfilen.
		/// </summary>
		[DataMember(IsRequired = false)]
		public bfu? AreaFileID {
			get {
				return areaFileID;
			}
			set {
				areaFileID = value;
			}
		}

		/// <summary>
		/// ID på den mappe filen skal placeres i.
		/// </summary>
		public bfu? FolderID {
			get {
				return folderID;
			}
			set {
				folderID = value;
			}
		}

		/// <summary>
		/// Egenskaber på den uploadede fil.
		/// </summary>
		public List<KeyValueRPC_IDString> Properties {
			// Returns the stored list reference, so changes made through it affect this metadata.
			// The list may be null.
			get {
				return properties;
			}
			set {
				properties = value;
			}
		}

		/// <summary>
		/// Statuskode ID.
		/// </summary>
		[DataMember(IsRequired = false)]
		public bfu? StatusCodeID {
			get {
				return statusCodeID;
			}
			set {
				statusCodeID = value;
			}
		}

		/// <summary>
		/// Sti til PDF-fil.
		/// </summary>
		[DataMember(IsRequired = false)]
		public string DbePdfFilePath {
			// The path string is stored as given, and nothing checks that the file exists.
			get {
				return dbePdfFilePath;
			}
			set {
				dbePdfFilePath = value;
			}
		}

		/// <summary>
		/// Upload log ID.
		/// </summary>
		[DataMember(IsRequired = false)]
		public bfu? UploadLogID {
			get {
				return uploadLogID;
			}
			set {
				uploadLogID = value;
			}
		}

		/// <summary>
		/// ID på den valgte pakke.
		/// </summary>
		[DataMember(IsRequired = false)]
		public bfu? SelectedPackageID {
			get {
				return selectedPackageID;
			}
			set {
				selectedPackageID = value;
			}
		}
	}
}
