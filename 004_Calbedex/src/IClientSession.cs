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

public interface IClientSession : IDisposable
{
	void AddExpired(EventHandler handler);

	void RemoveExpired(EventHandler handler);

	string GetToken();

	void Connect(ServerTarget environment, string token, CallbackOptions options);

	/// <summary>
	/// The constraint requires a BaseClientService subtype with a public parameterless constructor.
	/// The service is handed to the callback instead of being returned.
	/// </summary>
	void GetService<ClientServiceType>(Action<ClientServiceType> action) where ClientServiceType : BaseClientService, new();

	void Disconnect();

	void RegisterCommands<ServiceCommandsType>(ServiceCommandsType commands) where ServiceCommandsType : PluginCommands;

	void SetEndpoint(Uri endpoint);

	void Reconnect();

	bool IsConnected();

	/// <summary>
	/// nint is pointer-sized, which is 64 bits in a 64-bit process. Keeping the handle in an int
	/// would truncate it.
	/// </summary>
	nint GetHandle();

	void SetHandle(nint handle);
}
