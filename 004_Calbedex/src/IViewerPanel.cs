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

public interface IViewerPanel : IProjectInfo
{
	ComponentRegistry GetViewer();

	IHostServices GetToolbar();

	ConnectionSettings GetModel();

	SelectionSet GetSelection();

	/// <summary>
	/// Each Add/Remove pair relies on delegate equality. A handler is removed only by an equal
	/// delegate, and the same lambda written twice never matches.
	/// </summary>
	void AddSelectionChanged(EventHandler<SelectionChangedEventArgs> handler);

	void RemoveSelectionChanged(EventHandler<SelectionChangedEventArgs> handler);

	void AddLoaded(EventHandler<EventArgs> handler);

	void RemoveLoaded(EventHandler<EventArgs> handler);

	void AddModelChanged(EventHandler<ModelChangedEventArgs> handler);

	void RemoveModelChanged(EventHandler<ModelChangedEventArgs> handler);

	void Refresh();

	void AddCommand(DocumentInfo document);

	void RemoveCommand(DocumentInfo document);

	void Reset();
}
