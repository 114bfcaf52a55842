/*
 * Holds one saved camera view for a comment as a mutable bag of values: the camera's placement and
 * projection, clipping planes, selected, colored and peeled elements, a snapshot image, and the
 * building and branch the view belongs to. Every property reads and writes its backing field
 * directly, with no validation, copying or change notification, so values can be set in any order.
 * Fields left unset keep their C# defaults: the lists, strings and snapshot are null, the nullable
 * numbers and IDs have no value, FieldOfView is 0 and ElementsDefaultHidden is false.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Comments.Models
{
    /// <summary>
    /// Nothing ties the camera vectors together, so a maintainer cannot assume Direction and
    /// UpVector are unit length or perpendicular when reading them back.
    /// </summary>
    internal class BoxCommentLocationModel
    {
        private string guid;
        /// <summary>
        /// Snapshot and SnapshotCachePath are set separately, and nothing here keeps the image and
        /// the cached path in step.
        /// </summary>
        private PostLocationImage snapshot;
        private string snapshotCachePath;
        /// <summary>
        /// Null means no index was set, which is distinct from an index of 0.
        /// </summary>
        private int? index;
        private Vector3D viewPoint;
        private Vector3D direction;
        private Vector3D upVector;
        /// <summary>
        /// AspectRatio and ViewToWorldScale can be null, but FieldOfView is a plain double, so an
        /// unset field of view reads as 0 and cannot be told apart from one set to 0.
        /// </summary>
        private double? aspectRatio;
        private double fieldOfView;
        private double? viewToWorldScale;
        private ProjectionType cameraProjectionType;
        /// <summary>
        /// The list setters store the caller's list reference, so items the caller adds or removes
        /// later also change this model, and the reverse.
        /// </summary>
        private List<BoxCommentLocationModelClippingPlane> clippingPlanes;
        private List<BoxCommentLocationModelComponent> selectedElements;
        private List<BoxCommentLocationModelColoring> colorMappings;
        private List<BoxCommentLocationModelComponent> peelingElements;
        /// <summary>
        /// Starts false until set.
        /// </summary>
        private bool elementsDefaultHidden;
        private string excessiveBcfComponentsMessage;
        /// <summary>
        /// Both building IDs are nullable, so null marks an ID that was never assigned.
        /// </summary>
        private EntityId? buildingId;
        private EntityId? buildingBaseId;
        private string branchName;
        private ViewLocationState locationState;

        /// <summary>
        /// A plain string, not a System.Guid, so no format is checked and any string, including
        /// null, is accepted.
        /// </summary>
        public string Guid
        {
            get
            {
                return this.guid;
            }

            set
            {
                this.guid = value;
                
            }
        }

        public PostLocationImage Snapshot
        {
            get
            {
                return this.snapshot;
            }

            set
            {
                this.snapshot = value;
                
            }
        }

        public string SnapshotCachePath
        {
            get
            {
                return this.snapshotCachePath;
            }

            set
            {
                this.snapshotCachePath = value;
                
            }
        }

        public int? Index
        {
            get
            {
                return this.index;
            }

            set
            {
                this.index = value;
            }
        }

        public Vector3D ViewPoint
        {
            get
            {
                return this.viewPoint;
            }

            set
            {
                this.viewPoint = value;
            }
        }

        public Vector3D Direction
        {
            get
            {
                return this.direction;
            }

            set
            {
                this.direction = value;
            }
        }

        public Vector3D UpVector
        {
            get
            {
                return this.upVector;
            }

            set
            {
                this.upVector = value;
            }
        }

        public double? AspectRatio
        {
            get
            {
                return this.aspectRatio;
            }

            set
            {
                this.aspectRatio = value;
            }
        }

        public double FieldOfView
        {
            get
            {
                return this.fieldOfView;
            }

            set
            {
                this.fieldOfView = value;
            }
        }

        public double? ViewToWorldScale
        {
            get
            {
                return this.viewToWorldScale;
            }

            set
            {
                this.viewToWorldScale = value;
            }
        }

        public ProjectionType CameraProjectionType
        {
            get
            {
                return this.cameraProjectionType;
            }

            set
            {
                this.cameraProjectionType = value;
            }
        }

        /// <summary>
        /// The getter returns the stored list itself and gives null until a list is assigned, so
        /// callers must check for null before iterating.
        /// </summary>
        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes
        {
            get
            {
                return this.clippingPlanes;
            }

            set
            {
                this.clippingPlanes = value;
            }
        }

        public List<BoxCommentLocationModelComponent> SelectedElements
        {
            get
            {
                return this.selectedElements;
            }

            set
            {
                this.selectedElements = value;
            }
        }

        public List<BoxCommentLocationModelColoring> ColorMappings
        {
            get
            {
                return this.colorMappings;
            }

            set
            {
                this.colorMappings = value;
            }
        }

        /// <summary>
        /// Holds the same component type as SelectedElements, but the two lists are kept separately
        /// and nothing here stops an element from appearing in both.
        /// </summary>
        public List<BoxCommentLocationModelComponent> PeelingElements
        {
            get
            {
                return this.peelingElements;
            }

            set
            {
                this.peelingElements = value;
            }
        }

        public bool ElementsDefaultHidden
        {
            get
            {
                return this.elementsDefaultHidden;
            }

            set
            {
                this.elementsDefaultHidden = value;
            }
        }

        /// <summary>
        /// Stored as given; nothing here sets it from the number of components in the lists.
        /// </summary>
        public string ExcessiveBcfComponentsMessage
        {
            get
            {
                return this.excessiveBcfComponentsMessage;
            }

            set
            {
                this.excessiveBcfComponentsMessage = value;
            }
        }

        public EntityId? BuildingID
        {
            get
            {
                return this.buildingId;
            }

            set
            {
                this.buildingId = value;
            }
        }

        public EntityId? BuildingBaseID
        {
            get
            {
                return this.buildingBaseId;
            }

            set
            {
                this.buildingBaseId = value;
            }
        }

        public string BranchName
        {
            get
            {
                return this.branchName;
            }

            set
            {
                this.branchName = value;
            }
        }

        /// <summary>
        /// Stored as given; no other property is updated or checked when it changes.
        /// </summary>
        public ViewLocationState LocationState
        {
            get
            {
                return this.locationState;
            }

            set
            {
                this.locationState = value;
            }
        }
    }



}
