/*
 * Wraps a clash item's name, guid and resolved state for the plugin web layer and gives the
 * wrapper value equality by Id alone. Two instances with the same Id compare equal and hash alike,
 * whatever their other properties hold.
 */
using System;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
	internal sealed class PluginWeb_Basepoint : IEquatable<PluginWeb_Basepoint>
	{
		private string _displayName;
		private string _id;
		private bool _isProjectBasepoint;
		private string _details;

		public string DisplayName { get => _displayName; set => _displayName = value; }
		public string Id { get => _id; set => _id = value; }
		public bool IsProjectBasepoint { get => _isProjectBasepoint; set => _isProjectBasepoint = value; }
		public string Details { get => _details; set => _details = value; }

		/// <summary>
		/// A null nativeData yields a null DisplayName and Id and a false IsProjectBasepoint.
		/// Details is filled only for a resolved item, from ErrorMessage115, and is null otherwise.
		/// </summary>
		public PluginWeb_Basepoint(IClashItem nativeData)
		{
			DisplayName = nativeData?.Name;
			Id = nativeData?.Guid;
			IsProjectBasepoint = nativeData?.IsResolved() ?? false;
			Details = IsProjectBasepoint ? ErrorFactory.ErrorMessage115.GetText() : null;
		}

		public override bool Equals(object obj) => Equals(obj as PluginWeb_Basepoint);

		public bool Equals(PluginWeb_Basepoint other)
		{
			if (other is null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// Case-sensitive ordinal match, so two instances whose Id is null also compare equal.
			return string.Equals(Id, other.Id, StringComparison.Ordinal);
		}

		/// <summary>
		/// A null Id hashes to 0, which stays consistent with Equals treating two null Ids as
		/// equal.
		/// </summary>
		public override int GetHashCode() => Id?.GetHashCode() ?? 0;

		public static bool operator ==(PluginWeb_Basepoint left, PluginWeb_Basepoint right)
		{
			if (ReferenceEquals(left, right))
			{
				return true;
			}

			if (left is null || right is null)
			{
				return false;
			}

			return left.Equals(right);
		}

		public static bool operator !=(PluginWeb_Basepoint left, PluginWeb_Basepoint right)
		{
			return !(left == right);
		}
	}
}
