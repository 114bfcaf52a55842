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

public interface IPluginHost : IDisposable
{
	void Attach(IClientSession session);

	void Detach();

	void RunCommands<CommandType>(IClientSession session, List<CommandType> commands, Uri endpoint) where CommandType : CommandModuleBase;

	void Remove(IClientSession session);

	IClientSession GetSession(string name);

	IClientSession GetCurrentSession();

	IClientSession GetDefaultSession();

	void Reset();

	/// <summary>
	/// This has the same constraint as IClientSession.GetService, with the session passed
	/// explicitly.
	/// </summary>
	void GetService<ClientServiceType>(IClientSession session, Action<ClientServiceType> action) where ClientServiceType : BaseClientService, new();

	bool IsAttached(IClientSession session);

	void SetName(string name);

	nint GetHandle();
}
