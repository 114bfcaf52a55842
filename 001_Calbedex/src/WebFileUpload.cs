/*
 * Wraps a plugin web file, copying only its IFC configuration at construction; label, lock,
 * visibility and room-level mappings stay at defaults until set.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class WebFileUpload : PluginFileBase
{
	private string ifcConfiguration;

	private string label;

	private bool locked;

	private bool visible;

	private List<RoomLevelMapping> roomLevelMappings;

	public WebFileUpload(PluginWeb_File file)
		: base(file)
	{
		SetIfcConfiguration(file.IFCConfiguration);
	}

	public string GetIfcConfiguration()
	{
		return ifcConfiguration;
	}

	private void SetIfcConfiguration(string value)
	{
		ifcConfiguration = value;
	}

	public string GetLabel()
	{
		return label;
	}

	private void AssignLabel(string value)
	{
		label = value;
	}

	public bool IsLocked()
	{
		return locked;
	}

	private void AssignLocked(bool value)
	{
		locked = value;
	}

	public bool IsVisible()
	{
		return visible;
	}

	public void SetVisible(bool value)
	{
		visible = value;
	}

	/// <summary>
	/// Returns the stored list itself, so changes by callers show here; null until
	/// SetRoomLevelMappings is called.
	/// </summary>
	public List<RoomLevelMapping> GetRoomLevelMappings()
	{
		return roomLevelMappings;
	}

	public void SetRoomLevelMappings(List<RoomLevelMapping> value)
	{
		roomLevelMappings = value;
	}

	/// <summary>
	/// Public setters delegate to private assigners, which just store the value.
	/// </summary>
	public void SetLabel(string value)
	{
		AssignLabel(value);
	}

	public void SetLocked(bool value)
	{
		AssignLocked(value);
	}
}
