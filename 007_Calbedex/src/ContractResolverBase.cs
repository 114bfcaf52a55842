/*
 * Makes string properties serialize a null value as an empty string, on top of camel-case property
 * naming, and leaves deserialization unchanged. CreateProperty swaps the value provider of each
 * qualifying string property for EmptyStringValueProvider. That provider passes every read and
 * write to the original provider and only rewrites a null read.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

/// <summary>
/// Custom contract for Serialization and Deserialization that writes null strings as empty strings.
/// </summary>
internal class ContractResolverBase : Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver {
    protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization)
    {
        JsonProperty jsonProperty = base.CreateProperty(member, memberSerialization);

        if (jsonProperty.PropertyType == typeof(string))
        {
            // An unset NullValueHandling yields the enum default Include here, so only properties
            // explicitly marked Ignore keep their nulls and can still be omitted from output.
            if (jsonProperty.NullValueHandling.GetValueOrDefault() != NullValueHandling.Ignore)
            {
                jsonProperty.ValueProvider = new EmptyStringValueProvider(jsonProperty.ValueProvider);
            }
        }

        return jsonProperty;
    }

    private sealed class EmptyStringValueProvider : Newtonsoft.Json.Serialization.IValueProvider
    {
        private readonly IValueProvider provider;

        public EmptyStringValueProvider(IValueProvider provider)
        {
            provider = provider ?? throw new ArgumentNullException(ResourceStringLoader.LookupString(1372488558));
            this.provider = provider;
        }

        public object GetValue(object target)
        {
            object result = this.provider.GetValue(target);

            if (result == null)
            {
                result = string.Empty;
            }

            return result;
        }

        public void SetValue(object target, object value)
        {
            // Writes pass through unchanged, so a JSON null still deserializes as null.
            this.provider.SetValue(target, value);
        }
    }
}
