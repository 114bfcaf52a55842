/*
 * Wraps a document item as a basepoint record by copying its name and Guid and marking it as the
 * project basepoint when the item reports itself active. Details gets a rendered catalog message
 * only for that project basepoint. Equality, hashing and both operators depend on Id alone,
 * compared ordinally, so two records with the same Guid are equal even when their names or flags
 * differ.
 */
using System;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal sealed class PluginWeb_Basepoint : IEquatable<PluginWeb_Basepoint>
    {
        private string displayName;

        private string id;

        private bool isProjectBasepoint;

        private string details;

        /// <summary>
        /// A null nativeData is accepted and gives a null name and Id, a false flag and null
        /// Details.
        /// </summary>
        public PluginWeb_Basepoint(IDocumentItem nativeData)
        {

            DisplayName = nativeData?.Name;

            Id = nativeData?.Guid;

            IsProjectBasepoint = (nativeData?.IsActive() ?? false);

            // Details is derived from IsProjectBasepoint, so this line must come after the flag is
            // set.
            Details = (IsProjectBasepoint ? MessageCatalog.MessageTemplate115.Render() : null);
        }

        public string DisplayName
        {
            get

            { return displayName; }

            set

            { displayName = value; }
        }

        public string Id
        {
            get

            { return id; }

            set

            { id = value; }
        }

        public bool IsProjectBasepoint
        {
            get

            { return isProjectBasepoint; }

            set

            { isProjectBasepoint = value; }
        }

        public string Details
        {
            get

            { return details; }

            set

            { details = value; }
        }

        public override bool Equals(object obj)
        {

            return Equals(obj as PluginWeb_Basepoint);
        }

        public bool Equals(PluginWeb_Basepoint other)
        {
            if ((object)other == null)
            {

                return false;
            }

            if ((object)this == (object)other)
            {

                return true;
            }

            // Ordinal means case-sensitive, so "AB" and "ab" differ, while two records whose Ids
            // are both null count as equal.
            return string.Equals(Id, other.Id, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {

            // A null Id hashes to 0, which keeps records with null Ids equal to each other and
            // sharing a hash.
            return Id?.GetHashCode() ?? 0;
        }

        public static bool operator ==(PluginWeb_Basepoint left, PluginWeb_Basepoint right)
        {

            if ((object)left == (object)right)
            {

                return true;
            }

            // Exactly one side is null at this point, because two nulls were already caught by the
            // reference check.
            if ((object)left == null || (object)right == null)
            {

                return false;
            }

            return left.Equals(right);
        }

        public static bool operator !=(PluginWeb_Basepoint left, PluginWeb_Basepoint right) => !(left == right);
    }
}
