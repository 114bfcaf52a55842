/*
 * Holds one saved view state as plain mutable properties: a snapshot image with an optional cache
 * path, three Point3D values with projection and scale settings, clipping planes, component lists
 * for selected and peeling elements, color mappings, and building and branch identifiers. Every
 * property only reads or writes its backing field, with no validation, copying or change
 * notification, so callers must fill in each value they need. ClashResultModel keeps a list of
 * these, one per location.
 */
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class BoxCommentLocationModel
    {
        /// <summary>
        /// Kept as a string, so any text is accepted; nothing here parses or checks it as a GUID.
        /// </summary>
        private string _guid;

        /// <summary>
        /// Null until set; the image and SnapshotCachePath are stored separately and nothing here
        /// keeps them in step.
        /// </summary>
        private PostLocationImage _snapshot;

        private string _snapshotCachePath;

        /// <summary>
        /// Nullable so that a missing index stays distinguishable from index 0.
        /// </summary>
        private int? _index;

        /// <summary>
        /// The three Point3D fields hold whatever default Point3D has until they are set; nothing
        /// checks that Direction and UpVector are non-zero or perpendicular.
        /// </summary>
        private Point3D _viewPoint;

        private Point3D _direction;

        private Point3D _upVector;

        /// <summary>
        /// AspectRatio and ViewToWorldScale are nullable so an absent value differs from 0, whereas
        /// FieldOfView is a plain double and reads 0.0 when never set.
        /// </summary>
        private double? _aspectRatio;

        private double _fieldOfView;

        private double? _viewToWorldScale;

        private ProjectionType _cameraProjectionType;

        /// <summary>
        /// None of the four lists is created here, so each is null until assigned and readers need
        /// a null check before iterating, unlike ClashResultModel.Location, which starts empty.
        /// </summary>
        private List<BoxCommentLocationModelClippingPlane> _clippingPlanes;

        /// <summary>
        /// SelectedElements and PeelingElements share the component type but are separate lists;
        /// nothing stops the same component from appearing in both.
        /// </summary>
        private List<BoxCommentLocationModelComponent> _selectedElements;

        private List<BoxCommentLocationModelColoring> _colorMappings;

        private List<BoxCommentLocationModelComponent> _peelingElements;

        /// <summary>
        /// Reads false when never set.
        /// </summary>
        private bool _elementsDefaultHidden;

        /// <summary>
        /// Plain text stored as given; nothing in this class derives it from the sizes of the
        /// component lists.
        /// </summary>
        private string _excessiveBcfComponentsMessage;

        /// <summary>
        /// Both building IDs are nullable here, unlike the non-nullable BuildingBase and BuildingID
        /// fields of ClashResultModel, so code moving values between them has to handle absence.
        /// </summary>
        private EntityId? _buildingID;

        private EntityId? _buildingBaseID;

        /// <summary>
        /// Free text with no format rule in this class.
        /// </summary>
        private string _branchName;

        private ViewLocationState _locationState;

        public string Guid
        {
            get
            {
                return this._guid;
            }
            set
            {
                this._guid = value;
            }
        }

        public PostLocationImage Snapshot
        {
            get
            {
                return this._snapshot;
            }
            set
            {
                this._snapshot = value;
            }
        }

        public string SnapshotCachePath
        {
            get
            {
                return this._snapshotCachePath;
            }
            set
            {
                this._snapshotCachePath = value;
            }
        }

        public int? Index
        {
            get
            {
                return this._index;
            }
            set
            {
                this._index = value;
            }
        }

        public Point3D ViewPoint
        {
            get
            {
                return this._viewPoint;
            }
            set
            {
                this._viewPoint = value;
            }
        }

        public Point3D Direction
        {
            get
            {
                return this._direction;
            }
            set
            {
                this._direction = value;
            }
        }

        public Point3D UpVector
        {
            get
            {
                return this._upVector;
            }
            set
            {
                this._upVector = value;
            }
        }

        public double? AspectRatio
        {
            get
            {
                return this._aspectRatio;
            }
            set
            {
                this._aspectRatio = value;
            }
        }

        public double FieldOfView
        {
            get
            {
                return this._fieldOfView;
            }
            set
            {
                this._fieldOfView = value;
            }
        }

        public double? ViewToWorldScale
        {
            get
            {
                return this._viewToWorldScale;
            }
            set
            {
                this._viewToWorldScale = value;
            }
        }

        public ProjectionType CameraProjectionType
        {
            get
            {
                return this._cameraProjectionType;
            }
            set
            {
                this._cameraProjectionType = value;
            }
        }

        /// <summary>
        /// The setter stores the caller's list reference, so later changes to that list show
        /// through this property and through every other holder of the same list.
        /// </summary>
        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes
        {
            get
            {
                return this._clippingPlanes;
            }
            set
            {
                this._clippingPlanes = value;
            }
        }

        public List<BoxCommentLocationModelComponent> SelectedElements
        {
            get
            {
                return this._selectedElements;
            }
            set
            {
                this._selectedElements = value;
            }
        }

        public List<BoxCommentLocationModelColoring> ColorMappings
        {
            get
            {
                return this._colorMappings;
            }
            set
            {
                this._colorMappings = value;
            }
        }

        public List<BoxCommentLocationModelComponent> PeelingElements
        {
            get
            {
                return this._peelingElements;
            }
            set
            {
                this._peelingElements = value;
            }
        }

        public bool ElementsDefaultHidden
        {
            get
            {
                return this._elementsDefaultHidden;
            }
            set
            {
                this._elementsDefaultHidden = value;
            }
        }

        public string ExcessiveBcfComponentsMessage
        {
            get
            {
                return this._excessiveBcfComponentsMessage;
            }
            set
            {
                this._excessiveBcfComponentsMessage = value;
            }
        }

        public EntityId? BuildingID
        {
            get
            {
                return this._buildingID;
            }
            set
            {
                this._buildingID = value;
            }
        }

        public EntityId? BuildingBaseID
        {
            get
            {
                return this._buildingBaseID;
            }
            set
            {
                this._buildingBaseID = value;
            }
        }

        public string BranchName
        {
            get
            {
                return this._branchName;
            }
            set
            {
                this._branchName = value;
            }
        }

        public ViewLocationState LocationState
        {
            get
            {
                return this._locationState;
            }
            set
            {
                this._locationState = value;
            }
        }
    }
}
