/*
 * Attribute placed on fields, typically enum members, carrying a readable label that
 * EnumExtensions.GetDisplayName reads through reflection.
 */
using System;

namespace Calbedex.Plugins.Core.Client.Shared.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class DisplayNameAttribute : Attribute
    {
        public string DisplayName { get; set; }

        public DisplayNameAttribute(string displayName)
        {
            DisplayName = displayName;
        }
    }
}
