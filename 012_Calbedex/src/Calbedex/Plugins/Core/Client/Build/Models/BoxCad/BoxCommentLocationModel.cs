/*
 * Stores the saved view state for a comment location: the camera (position, direction, up vector,
 * projection, field of view, aspect ratio and scale), clipping planes, selected, colored and
 * peeled elements, a hidden-by-default flag, an optional PostLocationImage snapshot, and building
 * and branch identifiers. Every property is a plain read and write of its own backing field, with
 * no checks, defaults or change tracking, so whatever a caller assigns is returned unchanged. The
 * lists and the snapshot start as null and are shared by reference with callers.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

internal class BoxCommentLocationModel
{
    private string guid;
    private PostLocationImage snapshot;
    private string snapshotCachePath;
    /// <summary>
    /// Null means no index was set; the class keeps no ordering of its own and does not check the
    /// range.
    /// </summary>
    private int? index;
    private Point3D viewPoint;
    private Point3D direction;
    private Point3D upVector;
    private double? aspectRatio;
    /// <summary>
    /// Unlike aspectRatio and viewToWorldScale, this field is not nullable, so a model where it was
    /// never set reports 0 rather than null; code that must tell unset from zero cannot do it from
    /// this value alone.
    /// </summary>
    private double fieldOfView;
    private double? viewToWorldScale;
    private ProjectionKind cameraProjectionType;
    /// <summary>
    /// These four lists have no initializer, so they are null until assigned, and a caller must set
    /// a list before adding items. SelectedElements and PeelingElements share the component type,
    /// so the same element shape can appear in both.
    /// </summary>
    private List<BoxCommentLocationModelClippingPlane> clippingPlanes;
    private List<BoxCommentLocationModelComponent> selectedElements;
    private List<BoxCommentLocationModelColoring> colorMappings;
    private List<BoxCommentLocationModelComponent> peelingElements;
    /// <summary>
    /// Defaults to false when never assigned.
    /// </summary>
    private bool elementsDefaultHidden;
    private string excessiveBcfComponentsMessage;
    private int? buildingId;
    private int? buildingBaseId;
    private string branchName;
    /// <summary>
    /// Stored as given; nothing in this class ties it to the other fields.
    /// </summary>
    private ViewLocationState locationState;
    public string Guid
    {
        get
        {
            // The getter copies the field into a local and returns that local, which is the same
            // value or reference as the field; reference-typed results such as the lists and the
            // snapshot are not cloned.
            var result = guid;
            return result;
        }
        set => guid = value;
    }
    public PostLocationImage Snapshot
    {
        get {
            var result = snapshot;
            return result;
        }
        set => snapshot = value;
    }
    public string SnapshotCachePath
    {
        get {
            var result = snapshotCachePath;
            return result;
        }
        set => snapshotCachePath = value;
    }
    public int? Index
    {
        get {
            var result = index;
            return result;
        }
        set => index = value;
    }
    public Point3D ViewPoint
    {
        get {
            var result = viewPoint;
            return result;
        }
        set => viewPoint = value;
    }
    public Point3D Direction
    {
        get {
            var result = direction;
            return result;
        }
        set => direction = value;
    }
    public Point3D UpVector
    {
        get {
            var result = upVector;
            return result;
        }
        set => upVector = value;
    }
    public double? AspectRatio
    {
        get {
            var result = aspectRatio;
            return result;
        }
        set => aspectRatio = value;
    }
    public double FieldOfView
    {
        get {
            var result = fieldOfView;
            return result;
        }
        set => fieldOfView = value;
    }
    public double? ViewToWorldScale
    {
        get {
            var result = viewToWorldScale;
            return result;
        }
        set => viewToWorldScale = value;
    }
    public ProjectionKind CameraProjectionType
    {
        get {
            var result = cameraProjectionType;
            return result;
        }
        set => cameraProjectionType = value;
    }
    public List<BoxCommentLocationModelClippingPlane> ClippingPlanes
    {
        get {
            var result = clippingPlanes;
            return result;
        }
        set => clippingPlanes = value;
    }
    public List<BoxCommentLocationModelComponent> SelectedElements
    {
        get {
            var result = selectedElements;
            return result;
        }
        set => selectedElements = value;
    }
    public List<BoxCommentLocationModelColoring> ColorMappings
    {
        get {
            var result = colorMappings;
            return result;
        }
        set => colorMappings = value;
    }
    public List<BoxCommentLocationModelComponent> PeelingElements
    {
        get {
            var result = peelingElements;
            return result;
        }
        set => peelingElements = value;
    }
    public bool ElementsDefaultHidden
    {
        get {
            var result = elementsDefaultHidden;
            return result;
        }
        set => elementsDefaultHidden = value;
    }
    public string ExcessiveBcfComponentsMessage
    {
        get {
            var result = excessiveBcfComponentsMessage;
            return result;
        }
        set => excessiveBcfComponentsMessage = value;
    }
    public int? BuildingId
    {
        get {
            var result = buildingId;
            return result;
        }
        set => buildingId = value;
    }
    public int? BuildingBaseId
    {
        get {
            var result = buildingBaseId;
            return result;
        }
        set => buildingBaseId = value;
    }
    public string BranchName
    {
        get {
            var result = branchName;
            return result;
        }
        set => branchName = value;
    }
    public ViewLocationState LocationState
    {
        get {
            var result = locationState;
            return result;
        }
        set => locationState = value;
    }
}
