/*
 * Reads the DisplayNameAttribute label of an enum value by looking up the field named after the
 * value.
 */
using Calbedex.Plugins.Core.Client.Shared.Attributes;

using System;
using System.Reflection;

namespace Calbedex.Plugins.Core.Client.Shared.Extensions
{
    public static class EnumExtensions
    {
        public static string GetDisplayName(this Enum enumValue)
        {
            // Needs the value to be a named member that carries DisplayNameAttribute; otherwise
            // the lookup or attribute access throws.
            return enumValue.GetType()
                .GetMember(enumValue.ToString())[0]
                .GetCustomAttribute<DisplayNameAttribute>()
                .DisplayName;
        }
    }
}
