/*
 * Bundles a plugin's Guid with its context, a settings object and a unique id, all fixed at
 * construction and read back through getters whose names differ from the field names.
 */
using IPlugin_Context = ArticleRecord;
using Node_AbstractData = ICalbedexUser;
using Calbedex.Plugins.Core.Shared.Models;

internal sealed class PluginDescriptor
{
	private readonly string m_Guid;

	private readonly IPlugin_Context m_Context;

	private readonly Node_AbstractData m_Data;
	
	private readonly string m_UniqueId;

	public PluginDescriptor(Plugin_AbstractData data, IPlugin_Context context, Node_AbstractData properties, string uniqueId)
	{
		// Only the Guid is copied out of data; the data object is not kept, and a null data throws
		// here.
		m_Guid = data.Guid;
		m_Context = context;
		m_Data = properties;
		m_UniqueId = uniqueId;
	}

	public string GetGuid()
	{
		return m_Guid;
	}
	
	public IPlugin_Context GetHost()
	{
		return m_Context;
	}

	public Node_AbstractData GetSettings()
	{
		return m_Data;
	}

	/// <summary>
	/// Returns the uniqueId given to the constructor, not a separate label.
	/// </summary>
	public string GetLabel()
	{
		return m_UniqueId;
	}
}
