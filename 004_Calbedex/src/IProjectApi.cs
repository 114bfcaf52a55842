using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Collab.Delivery;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.Models;

public interface IProjectApi
{
	List<ITreeNode> GetNodes();

	ITreeNode GetNode(EntityId id);

	List<TreeNodeInfo> GetItems();

	List<DirectoryNode> GetDirectories(long projectId);

	IFlagStore GetLink(long projectId);

	ProjectSettings GetSettings();

	ITreeNode GetRootNode();

	EntryInfo GetUser();

	EntityId CreateNode(EntityId parentId, string name);

	void DeleteNode(EntityId id);

	FileNode GetFileNode(long projectId, List<FileFilter> filters);

	SheetCollection GetSheets(long projectId, List<SheetFilter> filters);

	void UploadDocument(EntityId parentId, DocumentUpload document, List<UploadPart> parts, long size);

	QueryParameters GetFiles(EntityId parentId, List<FileQuery> queries);

	ModelCollection GetModels(EntityId parentId, List<long> modelIds);
}
