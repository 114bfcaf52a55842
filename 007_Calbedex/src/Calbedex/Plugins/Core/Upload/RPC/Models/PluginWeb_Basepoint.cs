/*
 * Builds a web-facing basepoint model from a native bounding box, and treats two models as equal
 * when their Id strings match ordinally. The constructor copies the box's name and Guid, and it
 * flags an empty box as the project basepoint. Equality, hashing and both operators all rest on Id
 * alone.
 */
using Newtonsoft.Json;
using System;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{

    internal sealed class PluginWeb_Basepoint : IEquatable<PluginWeb_Basepoint>
    {
        public PluginWeb_Basepoint(
          global::IBoundingBox nativeData)
        {
            string str1;
            string str2;
            bool flag1;
            string str3;
            // A null box yields a model with null strings and a false flag.
            if (nativeData == null)
            {
                str1 = (string)null;
                str2 = (string)null;
                flag1 = false;
                str3 = (string)null;
            }
            else
            {
                str1 = nativeData.Name;
                str2 = nativeData.Guid;
                flag1 = nativeData.IsEmpty();
                // Only the project basepoint gets Details text from the message factory. Any other
                // box leaves Details null.
                str3 = flag1 ? global::MessageFactory.Instance.CreateProjectBasepointDetails() : (string)null;
            }
            DisplayName = str1;
            Id = str2;
            IsProjectBasepoint = flag1;
            Details = str3;
        }

        public string DisplayName { get; set; }

        public string Id { get; set; }

        public bool IsProjectBasepoint { get; set; }

        public string Details { get; set; }

        public override bool Equals(object obj) => this.Equals(obj as PluginWeb_Basepoint);

        public bool Equals(PluginWeb_Basepoint other)
        {
            if ((object)other == null)
                return false;
            // Two models whose Id is null compare equal, because string.Equals treats two nulls as
            // equal.
            return (object)this == (object)other || string.Equals(this.Id, other.Id, StringComparison.Ordinal);
        }

        /// <summary>
        /// The hash uses only Id, which keeps it consistent with Equals. A null Id hashes to 0.
        /// </summary>
        public override int GetHashCode() => this.Id != null ? this.Id.GetHashCode() : 0;

        public static bool operator ==(
          PluginWeb_Basepoint left,
          PluginWeb_Basepoint right)
        {
            if ((object)left == (object)right)
                return true;
            // The result is false when exactly one side is null.
            return !((object)left == null) && !((object)right == null) && left.Equals(right);
        }

        public static bool operator !=(
          PluginWeb_Basepoint left,
          PluginWeb_Basepoint right)
        {
            return !(left == right);
        }
    }
}
