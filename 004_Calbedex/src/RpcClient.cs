/*
 * Client extension that turns three server result codes into typed exceptions and builds request
 * info with a fixed client software name. It also sends XML serialization through arz.BubbleUp.
 */
using System;
using System.Xml.Linq;
using Calbedex.Plugins.Core.RPC;

public sealed partial class RpcClient : ClientBase
{
	/// <summary>
	/// This is a public delegate field, not an event, so callers may overwrite or invoke it.
	/// </summary>
	public EventHandler Changed;

	[Obsolete("Use HandleServerError(result, msg, command, commandUrl, correlationID, errorTrackingID) instead")]
	public override bool HandleServerError2(string result, string msg, XElement command, string commandUrl)
	{
		// Each match throws, so this method never returns true; any other result, null included,
		// returns false.
		if (result == StringTable.qlt(-1170373998))
		{
			throw new ClientErrorException(msg, command, commandUrl);
		}
		if (result == StringTable.qlt(-1170373898))
		{
			throw new ServerErrorException(msg, command, commandUrl);
		}
		if (result == StringTable.qlt(-1170373949))
		{
			throw new ServiceUnavailableException(msg, command, commandUrl);
		}
		return false;
	}

	public static RequestInfo CreateRequestInfo(string token, string customerId)
	{
		return new RequestInfo
		{
			Authentication = token,
			ClientSoftwareName = StringTable.qlt(-1170351963),
			CustomerId = customerId
		};
	}

	protected override XElement SerializeXml(StorageErrors.ServerRequest request)
	{
		return arz.BubbleUp(() => base.SerializeXml(request), 2);
	}
}
