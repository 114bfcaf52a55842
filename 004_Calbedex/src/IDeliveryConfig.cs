using ModelLink = OperationResult2;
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

public interface IDeliveryConfig
{
	string GetHost();

	string GetAccount();

	string GetToken();

	string GetEndpoint();

	bool GetIsEnabled();

	bool GetIsDebug();

	ModelLink GetPath(string name);

	ModelLink GetBackupPath(string name);

	ModelLink GetTempPath(string name);

	bool HasKey(string key);

	List<string> GetKeys(string prefix);
}
