/*
 * Builds a data record for a placed file from a plugin config, an optional web file, a rotation
 * and a location. Create takes the identity, the display name, the extra XML elements and the
 * extents from the config, and takes the building model identifiers from the file.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class PluginFileEntry : Plugin_AbstractData
{
	private string fileId;
	private long buildingModelId;
	private string buildingModelExternalId;
	/// <summary>
	/// Starts as an empty list, so the getter returns a list until SetXmlElements swaps in another
	/// one, such as the config's list that Create passes by reference.
	/// </summary>
	private List<XElement> xmlElements = new List<XElement>();

	public Vector32 Location { get; set; }

	public double Rotation { get; set; }

	public Vector32 Extents { get; set; }

	public static PluginFileEntry Create(PluginConfig config, PluginWeb_File file, double rotation, Vector32 location)
	{
		PluginFileEntry entry = new PluginFileEntry();
		entry.Guid = config.Guid;
		entry.Name = config.Name;
		// The file id is taken from the config's display name and not from the web file.
		entry.SetFileId(config.DisplayName);
		entry.SetXmlElements(config.ExtraElements);
		entry.Extents = config.GetConfiguration();
		entry.Location = location;
		entry.Rotation = rotation;
		// When file is null, the external id becomes an empty string.
		entry.SetBuildingModelExternalId(file?.BuildingModelExternalId ?? string.Empty);
		// When file is null, the fallback of 0 is converted through Identifier2, so the model id
		// becomes 0.
		entry.SetBuildingModelId((long)(file?.BuildingModelId ?? (Identifier2)0L));
		return entry;
	}

	public string GetFileId()
	{
		return fileId;
	}

	public void SetFileId(string value)
	{
		fileId = value;
	}

	public List<XElement> GetXmlElements()
	{
		return xmlElements;
	}

	public void SetXmlElements(List<XElement> value)
	{
		xmlElements = value;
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
