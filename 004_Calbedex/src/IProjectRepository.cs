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

public interface IProjectRepository
{
	List<string> GetNames(long projectId, NameFilter filter);

	ProjectItem GetByName(long projectId, string name);

	List<BimBuilding> GetList(long projectId);

	RepositoryEntry GetEntry(long projectId, long? entryId);

	List<SiteInfo> GetSites();

	void Delete(string id);

	void Save(string id, long projectId, string name, SourceKind kind, DateTime timestamp, ScalarBlock data);

	StoredRecord Find(long projectId, string id);

	List<StoredRecord> FindAll(long projectId);

	List<BimBuilding> GetMatches(long projectId, string text);

	List<LevelInfo> GetMapped(long projectId, List<LevelQuery> levels);

	PageStore Create(string name, List<string> items, string owner, long projectId, bool isShared);

	RepositoryItem GetItem(long projectId, string id);

	List<RepositoryItem> GetItems(long projectId, string id);

	ImportResult Import(long projectId, ImportSource source, string name);

	ImportResult ImportFrom(long projectId, ImportPackage package);

	List<HistoryEntry> GetHistory(long projectId);
}
