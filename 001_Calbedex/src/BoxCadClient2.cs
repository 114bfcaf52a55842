/*
 * Forwards each call to the BoxCadClient passed in with it. UploadBox goes through
 * GetBoxUploadData to GetUploadData, and GetBoxFiles goes through GetBoxFilesInternal to GetFiles,
 * passing on the key values, name, optional parent id and version unchanged. The class keeps no
 * state.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;

internal sealed class BoxCadClient2
{
	public CAD_BoxUploadData UploadBox(BoxCadClient client, int[] ids, List<KeyValueStringString> keyValues, string name, int? parentId, int version)
	{
		return GetBoxUploadData(client, keyValues, name, parentId, version);
	}

	public List<CAD_BoxFile> GetBoxFiles(BoxCadClient client, List<KeyValueStringString> keyValues,
								  string name, int? parentId, int version)
	{
		return GetBoxFilesInternal(client, keyValues, name, parentId, version);
	}

	private CAD_BoxUploadData GetBoxUploadData(BoxCadClient client, List<KeyValueStringString> keyValues, string name, int? parentId, int version)
	{
		return client.GetUploadData(keyValues, name, parentId, version);
	}

	public List<CAD_BoxFile> GetBoxFilesInternal(BoxCadClient client, List<KeyValueStringString> keyValues, string name, int? parentId, int version)
	{
		return client.GetFiles(keyValues, name, parentId, version);
	}
}
