/*
 * Upload record filled by Create from a configuration source, an optional file, an elevation and a
 * placement. The source supplies the Guid and Name, its display name as the source path, its extra
 * XML elements, and its configuration as Bounds. The file supplies the building model identifiers.
 * Every other member is a plain accessor with no checks.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Point3D = Vector32;
using UploadSource = PluginConfig;

internal sealed class UploadModel : Plugin_AbstractData
{
	private string sourcePath;

	/// <summary>
	/// Starts as an empty list, but SetElements replaces the reference, so it holds whatever the
	/// source passed, including null.
	/// </summary>
	private List<XElement> elements = new List<XElement>();

	private Point3D placement;

	private double elevation;

	private Point3D bounds;

	private long buildingModelId;

	private string buildingModelExternalId;

	public static UploadModel Create(UploadSource source, PluginWeb_File file, double elevation, Point3D placement)
	{
		UploadModel uploadModel = new UploadModel();
		uploadModel.Guid = source.Guid;
		uploadModel.Name = source.Name;
		uploadModel.SetSourcePath(source.DisplayName);
		uploadModel.SetElements(source.ExtraElements);
		uploadModel.Bounds = source.GetConfiguration();
		uploadModel.Placement = placement;
		uploadModel.Elevation = elevation;
		// When file is null, the external id becomes an empty string and the id becomes 0 through
		// the Identifier2 cast.
		uploadModel.SetBuildingModelExternalId(file?.BuildingModelExternalId ?? string.Empty);
		uploadModel.SetBuildingModelId((long)(file?.BuildingModelId ?? (Identifier2)0L));
		return uploadModel;
	}

	public string GetSourcePath()
	{
		return sourcePath;
	}

	public void SetSourcePath(string sourcePath)
	{
		this.sourcePath = sourcePath;
	}

	public List<XElement> GetElements()
	{
		return elements;
	}

	public void SetElements(List<XElement> elements)
	{
		this.elements = elements;
	}

	public Point3D Placement
	{
		get
		{
			return placement;
		}
		set
		{
			placement = value;
		}
	}

	public double Elevation
	{
		get
		{
			return elevation;
		}
		set
		{
			elevation = value;
		}
	}

	public Point3D Bounds
	{
		get
		{
			return bounds;
		}
		set
		{
			bounds = value;
		}
	}

	public long GetBuildingModelId()
	{
		return buildingModelId;
	}

	public void SetBuildingModelId(long buildingModelId)
	{
		this.buildingModelId = buildingModelId;
	}

	public string GetBuildingModelExternalId()
	{
		return buildingModelExternalId;
	}

	public void SetBuildingModelExternalId(string buildingModelExternalId)
	{
		this.buildingModelExternalId = buildingModelExternalId;
	}
}
