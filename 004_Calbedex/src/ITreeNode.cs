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

public interface ITreeNode
{
	EntityId GetKind();

	void SetKind(EntityId kind);

	string GetName();

	void SetName(string name);

	string GetPath();

	void SetPath(string path);

	bool GetIsVisible();

	void SetIsVisible(bool isVisible);

	bool GetIsExpanded();

	void SetIsExpanded(bool isExpanded);

	bool GetIsSelected();

	void SetIsSelected(bool isSelected);

	long? GetParentId();

	void SetParentId(long? parentId);

	List<CollabFeature> GetFeatures();

	void SetFeatures(List<CollabFeature> features);

	long? GetOwnerId();

	void SetOwnerId(long? ownerId);

	bool GetIsLocked();

	void SetIsLocked(bool isLocked);
}
