/*
 * Holds the full state of a viewer location as plain get/set properties: the view mode, building,
 * drawing, level and viewport identifiers, camera vectors, map coordinates and zoom, selections,
 * peel and clipping data, filters, measurements, point-cloud capture groups and map provider
 * settings. No property checks or copies its value, and no field is initialized, so every list
 * starts null and every nullable field starts without a value.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Comments.Models;

internal class ViewLocationState
{
    /// <summary>
    /// Uses the enum type declared in the RPC namespace rather than a local one.
    /// </summary>
    private Calbedex.Plugins.Core.RPC.ViewStateEnum _viewState;

    /// <summary>
    /// Nullable so that a state with no building base can be told apart from one that has an
    /// identifier.
    /// </summary>
    private Identifier2? _buildingBaseId;

    /// <summary>
    /// The drawing is referenced both by this external string id and by the nullable identifier
    /// below; nothing here keeps the two in step, so either, both or neither may be set.
    /// </summary>
    private string _drawingExternalId;

    private Identifier2? _drawingId;

    private string _levelExternalId;

    private Vector2 _view2;

    private Vector32 _view3;

    private Vector32 _dir3;

    private Vector32 _click3;

    private Vector2 _latLon;

    /// <summary>
    /// Nullable so a state can leave the zoom unspecified instead of storing a value such as zero.
    /// </summary>
    private double? _zoomLevel;

    /// <summary>
    /// This and the other list fields start null, not empty, so readers must check for null before
    /// iterating.
    /// </summary>
    private List<string> _selectedElementUniqueIDs;

    private List<string> _peelData;

    /// <summary>
    /// A flat list of numbers; this class imposes no length or layout on it.
    /// </summary>
    private List<double> _clippingData;

    private Identifier2? _captureItemId;

    /// <summary>
    /// Held as an opaque string; nothing in this class parses or checks its format, and the same
    /// holds for the measurements string.
    /// </summary>
    private string _filterDescriptor;

    private List<int> _workPackageFilterIDs;

    private Vector42 _measurePlane;

    private string _measurements;

    private string _viewPortExternalId;

    /// <summary>
    /// Int-string pairs stored as given, with no check for duplicate keys.
    /// </summary>
    private List<KeyValueIntString> _pointCloudViewCaptureGroupIds;

    /// <summary>
    /// The map provider is described by this nullable identifier and by the nullable numeric type
    /// below, each optional on its own.
    /// </summary>
    private Identifier2? _activeCustomMapProviderId;

    private long? _activeMapProviderType;

    private string _mapOverlayState;

    public Calbedex.Plugins.Core.RPC.ViewStateEnum ViewState
    {
        get
        {
            return _viewState;
        }
        set
        {
            _viewState = value;
        }
    }

    public Identifier2? BuildingBaseId
    {
        get
        {
            return _buildingBaseId;
        }
        set
        {
            _buildingBaseId = value;
        }
    }

    public string DrawingExternalId
    {
        get
        {
            return _drawingExternalId;
        }
        set
        {
            _drawingExternalId = value;
        }
    }

    public Identifier2? DrawingId
    {
        get
        {
            return _drawingId;
        }
        set
        {
            _drawingId = value;
        }
    }

    public string LevelExternalId
    {
        get
        {
            return _levelExternalId;
        }
        set
        {
            _levelExternalId = value;
        }
    }

    public Vector2 View2
    {
        get
        {
            return _view2;
        }
        set
        {
            _view2 = value;
        }
    }

    public Vector32 View3
    {
        get
        {
            return _view3;
        }
        set
        {
            _view3 = value;
        }
    }

    public Vector32 Dir3
    {
        get
        {
            return _dir3;
        }
        set
        {
            _dir3 = value;
        }
    }

    public Vector32 Click3
    {
        get
        {
            return _click3;
        }
        set
        {
            _click3 = value;
        }
    }

    public Vector2 LatLon
    {
        get
        {
            return _latLon;
        }
        set
        {
            _latLon = value;
        }
    }

    public double? ZoomLevel
    {
        get
        {
            return _zoomLevel;
        }
        set
        {
            _zoomLevel = value;
        }
    }

    public List<string> SelectedElementUniqueIDs
    {
        get
        {
            return _selectedElementUniqueIDs;
        }
        set
        {
            _selectedElementUniqueIDs = value;
        }
    }

    public List<string> PeelData
    {
        get
        {
            return _peelData;
        }
        set
        {
            _peelData = value;
        }
    }

    public List<double> ClippingData
    {
        get
        {
            return _clippingData;
        }
        set
        {
            _clippingData = value;
        }
    }

    public Identifier2? CaptureItemId
    {
        get
        {
            return _captureItemId;
        }
        set
        {
            _captureItemId = value;
        }
    }

    public string FilterDescriptor
    {
        get
        {
            return _filterDescriptor;
        }
        set
        {
            _filterDescriptor = value;
        }
    }

    public List<int> WorkPackageFilterIDs
    {
        get
        {
            return _workPackageFilterIDs;
        }
        set
        {
            _workPackageFilterIDs = value;
        }
    }

    public Vector42 MeasurePlane
    {
        get
        {
            return _measurePlane;
        }
        set
        {
            _measurePlane = value;
        }
    }

    public string Measurements
    {
        get
        {
            return _measurements;
        }
        set
        {
            _measurements = value;
        }
    }

    public string ViewPortExternalId
    {
        get
        {
            return _viewPortExternalId;
        }
        set
        {
            _viewPortExternalId = value;
        }
    }

    public List<KeyValueIntString> PointCloudViewCaptureGroupIds
    {
        get
        {
            return _pointCloudViewCaptureGroupIds;
        }
        set
        {
            _pointCloudViewCaptureGroupIds = value;
        }
    }

    public Identifier2? ActiveCustomMapProviderId
    {
        get
        {
            return _activeCustomMapProviderId;
        }
        set
        {
            _activeCustomMapProviderId = value;
        }
    }

    public long? ActiveMapProviderType
    {
        get
        {
            return _activeMapProviderType;
        }
        set
        {
            _activeMapProviderType = value;
        }
    }

    public string MapOverlayState
    {
        get
        {
            return _mapOverlayState;
        }
        set
        {
            _mapOverlayState = value;
        }
    }
}
