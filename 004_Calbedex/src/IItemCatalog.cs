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

public interface IItemCatalog
{
	void AddChanged(EventHandler<EventArgs> handler);

	void RemoveChanged(EventHandler<EventArgs> handler);

	string GetCaption();

	IProjectApi GetRoot();

	string GetCode();

	string GetDescription();

	List<KeyValuePair<string, ITreeNode>> GetChildren(out bool hasMore);

	void SelectById(long id);

	void SelectByName(string name);
}
