/*
 * Json.NET contract resolver that camel-cases property names and makes null string members
 * serialize as empty strings. CreateProperty wraps the value provider of each string property
 * whose null handling is not Ignore, and the wrapper substitutes an empty string on read while
 * passing writes through unchanged.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

internal class NonNullStringResolver : CamelCasePropertyNamesContractResolver
{
    protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
    {
        JsonProperty property = base.CreateProperty(member, memberSerialization);
        if (property.PropertyType == typeof(string))
        {
            // An unset NullValueHandling reads as Include, so such properties get wrapped;
            // properties set to Ignore stay unwrapped so their nulls are still omitted.
            if (property.NullValueHandling.GetValueOrDefault() != NullValueHandling.Ignore)
            {
                property.ValueProvider = new EmptyStringValueProvider(property.ValueProvider);
            }
        }
        return property;
    }

    private sealed class EmptyStringValueProvider : IValueProvider
    {
        private IValueProvider inner;

        public EmptyStringValueProvider(IValueProvider inner)
        {
            if (inner == null)
            {
                throw new ArgumentNullException(StringTable.kjf(1874163197));
            }
            this.inner = inner;
        }

        public object GetValue(object target)
        {
            return inner.GetValue(target) ?? string.Empty;
        }

        public void SetValue(object target, object value)
        {
            // Deserialization is untouched: a JSON null is still stored as null.
            inner.SetValue(target, value);
        }
    }
}
