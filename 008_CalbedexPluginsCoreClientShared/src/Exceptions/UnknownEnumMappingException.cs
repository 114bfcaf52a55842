/*
 * Out-of-range argument exception for an enum value that a mapping cannot handle; its message
 * includes that value.
 */
using System;

namespace Calbedex.Plugins.Core.Client.Shared.Exceptions
{
    public class UnknownEnumMappingException : ArgumentOutOfRangeException
    {
        public UnknownEnumMappingException(Enum unknownEnum)
            : base(nameof(unknownEnum), unknownEnum, $"Tried to map unknown enum {unknownEnum}")
        {
        }
    }
}
