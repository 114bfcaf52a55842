/*
 * Supplies basepoint data to a plugin upload. GetSource builds the request: its window geometry,
 * the host window handle, a description URI taken from the session id, and a command set that
 * wraps this object so the commands can call back into the query methods. Selection state comes
 * from the BasepointSession. The section list comes from the context's second session, where
 * entries are matched to a basepoint by comparing Guid with Id.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class BasepointPluginDefinition : ISourceProvider
{
	private readonly ButtonContext context;

	private readonly BasepointSession session;

	public BasepointPluginDefinition(ButtonContext e, BasepointSession o)
	{
		context = e;
		session = o;
	}

	public UploadRequest GetSource()
	{
		UploadRequest request = new UploadRequest();
		request.SetName(ResourceStrings.pjw(-833986701));
		request.SetWidth(350);
		request.SetLeft(450);
		request.SetHeight(300);
		request.SetTop(400);
		request.SetHandle(context.GetWindowHandle());
		List<ModuleCommandSet> list = new List<ModuleCommandSet>
		{
			new BasepointSelectorCommands(this)
		};
		string baseUrl = context.GetSessionId() + ResourceStrings.pjw(-833949420);
		// The joined string is parsed by the Uri constructor, which throws UriFormatException here
		// if the result is not a valid URI.
		request.SetDescription(new Uri(string.Join(ResourceStrings.pjw(-833950168), baseUrl, ResourceStrings.pjw(-833986726))).ToString());
		request.SetLayers(list);
		context.AddCommands(ref list);
		return request;
	}

	public PluginWeb_Basepoint GetSelectedBasepoint()
	{
		// Returns null when the session has no selected item, instead of wrapping a missing
		// element.
		IDrawingElement element = session.GetSelectedItem();
		if (element == null)
		{
			return null;
		}
		return new PluginWeb_Basepoint(element);
	}

	public PluginWeb_Basepoint GetDefaultBasepoint()
	{
		IDrawingElement element = session.GetMatchedItem();
		if (element == null)
		{
			return null;
		}
		return new PluginWeb_Basepoint(element);
	}

	public List<PluginWeb_Basepoint> GetBasepoints()
	{
		BasepointEntry entry = null;
		List<PluginWeb_Basepoint> list = new List<PluginWeb_Basepoint>();
		// Null entries are skipped. Each other entry is cast to IDrawingElement, and that cast
		// throws if an entry does not implement it.
		foreach (BasepointEntry item in context.GetSession2().GetSections())
		{
			entry = item;
			if (entry != null)
			{
				list.Add(new PluginWeb_Basepoint((IDrawingElement)entry));
			}
		}
		return list;
	}

	public bool Contains(PluginWeb_Basepoint e)
	{
		return FindBasepoint(e) != null;
	}

	public BasepointEntry FindBasepoint(PluginWeb_Basepoint e)
	{
		// Returns the first non-null entry whose Guid equals e.Id, or null when no entry matches.
		return context.GetSession2().GetSections().Find((BasepointEntry o) => o != null && o.Guid == e.Id);
	}

	public void SelectBasepoint(PluginWeb_Basepoint e)
	{
		BasepointEntry entry = FindBasepoint(e);
		if (entry == null)
		{
			// Reports the failure and leaves the session's current item unchanged.
			ErrorReporter.naz(ResourceStrings.pjw(-833986630));
		}
		else
		{
			session.SetItem(entry);
		}
	}
}
