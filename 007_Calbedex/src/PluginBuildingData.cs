/*
 * Holds one building's plugin data: a CAD model's GUID, name, external key, extra XML and bounds,
 * a placement origin and rotation, and the building model ID and external ID from an optional web
 * file. CreateFromPluginFile fills all of these, and the accessors read or replace single fields.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class PluginBuildingData : Plugin_AbstractData
{
	private string externalKey;

	/// <summary>
	/// Starts as an empty list, but SetExtraXml replaces the reference, so the factory stores
	/// whatever the model supplies.
	/// </summary>
	private List<XElement> extraXml = new List<XElement>();

	private Vector32 origin;

	private double rotation;

	private Vector32 bounds;

	private long buildingModelId;

	private string buildingModelExternalId;

	public PluginBuildingData()
	{
	}

	public static PluginBuildingData CreateFromPluginFile(CadModel2 model, PluginWeb_File file, double rotation, Vector32 origin)
	{
		// The model is dereferenced without a check and must not be null, while the file may be
		// null.
		PluginBuildingData result = new PluginBuildingData();
		result.Guid = model.Guid;
		result.Name = model.Name;
		result.SetExternalKey(model.ExternalKey);
		result.SetExtraXml(model.ExtraXml);
		result.Bounds = model.GetBounds();
		result.Origin = origin;
		result.Rotation = rotation;
		// A null file or a null external ID stores the empty string instead.
		string externalId = file?.BuildingModelExternalId;
		if (externalId == null)
		{
			externalId = string.Empty;
		}
		result.SetBuildingModelExternalId(externalId);
		// A null file stores a model ID of 0.
		result.SetBuildingModelId((long)(file?.BuildingModelId ?? (EntityId)0L));
		return result;
	}

	public string GetExternalKey()
	{
		return externalKey;
	}

	public void SetExternalKey(string value)
	{
		externalKey = value;
	}

	public List<XElement> GetExtraXml()
	{
		return extraXml;
	}

	public void SetExtraXml(List<XElement> value)
	{
		extraXml = value;
	}

	public Vector32 Origin
	{
		get
		{
			return origin;
		}
		set
		{
			origin = value;
		}
	}

	public double Rotation
	{
		get
		{
			return rotation;
		}
		set
		{
			rotation = value;
		}
	}

	public Vector32 Bounds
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

	public void SetBuildingModelId(long value)
	{
		buildingModelId = value;
	}

	public string GetBuildingModelExternalId()
	{
		return buildingModelExternalId;
	}

	public void SetBuildingModelExternalId(string value)
	{
		buildingModelExternalId = value;
	}
}
