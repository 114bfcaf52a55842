/*
 * Json.NET contract resolver that builds on NonNullStringResolver. It skips members marked with
 * SwizzleAttribute and makes members required (null allowed) unless a DataMember attribute says
 * IsRequired is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

internal sealed class DataMemberContractResolver : NonNullStringResolver
{
    protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
    {
        JsonProperty property = base.CreateProperty(member, memberSerialization);
        IList<Attribute> attributes = property.AttributeProvider.GetAttributes(false);
        // This assignment replaces whatever Ignored value the base resolver set.
        property.Ignored = attributes.Any(attribute => attribute.GetType() == typeof(SwizzleAttribute));

        var dataMember = (DataMemberAttribute)member.GetCustomAttributes(typeof(DataMemberAttribute), true).FirstOrDefault();
        // A member with no DataMember attribute counts as required. With AllowNull the key must
        // appear in the JSON but may hold null.
        bool required = dataMember == null || dataMember.IsRequired;
        property.Required = required ? Required.AllowNull : Required.Default;
        return property;
    }
}
