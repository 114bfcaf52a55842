/*
 * Pairs settable error and info callbacks and a last-message slot with lookups that find
 * configuration entries by key and read their text.
 */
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

internal interface IOutputSink
{
	Action<string, Exception> GetErrorHandler();

	void SetErrorHandler(Action<string, Exception> handler);

	Action<string> GetInfoLogger();

	void SetInfoLogger(Action<string> logger);

	string GetLastMessage();

	void SetLastMessage(string message);

	ConfigEntry FindNode(string key);

	/// <summary>
	/// Besides the key, takes a fallback string and a caller-supplied resolver over two strings;
	/// how these combine is up to each implementation.
	/// </summary>
	ConfigEntry ResolveNode(string key, string fallback, Func<string, string, ConfigEntry> resolver);

	string ReadText(ConfigEntry entry);
}











































