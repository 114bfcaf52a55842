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

internal interface IProjectDataSource
{
	List<DataItem> GetItemsA();

	List<DataRecord> GetItemsB();

	List<SourceFile> GetItemsC();

	List<PluginSettings> GetItemsD();

	List<ProjectSetting> GetItemsE();

	List<PluginDataOptions> GetItemsF();

	string GetTitle();

	List<string> GetNames();

	string GetValue(string section, string key);

	Dictionary<string, string> GetDictionary(string section);

	byte[] GetBytes(string key);

	List<DataItem> GetItemsByName(List<string> names);

	string GetText(string key);

	Dictionary<Plugin_AbstractData, string> GetDataMap();
}
