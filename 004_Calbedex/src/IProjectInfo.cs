using CollabFeature = PluginFeature;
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

public interface IProjectInfo
{
	string GetProjectName();

	ProjectStage GetStage();

	bool GetIsActive();

	bool GetIsArchived();

	bool GetIsShared();

	bool HasFeature(CollabFeature feature, bool defaultValue);

	string GetRegion();

	string GetOwner();
}
