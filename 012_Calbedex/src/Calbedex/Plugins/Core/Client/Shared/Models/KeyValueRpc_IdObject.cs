/*
 * Pairs an EntityId with any object; ToString returns the value when it is a string, otherwise
 * null.
 */
#nullable enable

namespace Calbedex.Plugins.Core.Client.Shared.Models
{
	internal class KeyValueRpc_IdObject
	{
		public EntityId Key { get; set; } = null!;

		public object Value { get; set; } = null!;

		public override string? ToString()
		{
			return Value as string;
		}
	}
}
