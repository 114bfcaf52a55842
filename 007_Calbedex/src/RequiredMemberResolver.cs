using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

/// <summary>
/// Ignores members marked with SwizzleAttribute and treats members as required unless their
/// DataMember says otherwise.
/// </summary>
internal sealed class RequiredMemberResolver : ContractResolverBase
{
    protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
    {
        var property = base.CreateProperty(member, memberSerialization);
        var attributes = property.AttributeProvider.GetAttributes(inherit: false);
        // Compares the exact type, so subclasses of SwizzleAttribute do not cause a member to be
        // ignored.
        var isIgnored = attributes.Any(attribute => attribute.GetType() == typeof(SwizzleAttribute));

        property.Ignored = isIgnored;
        var attrDataMember = (DataMemberAttribute)member.GetCustomAttributes(typeof(DataMemberAttribute), true).FirstOrDefault();
        // Members without DataMember count as required, but only as AllowNull: the key must be
        // present, though its value may be null.
        var final = attrDataMember == null ? true : attrDataMember.IsRequired;
        property.Required = final ? Required.AllowNull : Required.Default;

        return property;
    }
}
