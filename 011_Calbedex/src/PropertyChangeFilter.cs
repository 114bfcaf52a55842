/*
 * Decides whether a property change is accepted: changes to the two thumbnail keys are checked,
 * and every other key passes.
 */
using System;

using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class PropertyChangeFilter : RPCImplementation<PluginWeb_PropertyChanges>
{
	private bool Condition(KeyValueRpc_IdObject keyValue)
	{
		var returning = true;

		// Only these two keys are checked; a value that is null or not a string passes.
		if ((long)keyValue.Key == Plugin_Transfer_ContextEquipment.Thumbnail || (long)keyValue.Key == Plugin_Transfer_Context.IsolatedViewThumbnail)
		{
			string? value = keyValue.Value as string;

			if (value is not null)
			{
				returning &= (value.Length < 256);
				returning &= !Uri.IsWellFormedUriString(value, UriKind.Absolute);
			}
		}

		return returning;
	}
}
