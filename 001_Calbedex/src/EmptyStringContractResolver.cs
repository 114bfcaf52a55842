/// <summary>
/// Camel-cases JSON property names. For string properties whose null handling is not Ignore, it
/// wraps the value provider so that a null string is read as an empty string. Values written back
/// pass through unchanged.
/// </summary>
class EmptyStringContractResolver : Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver
{
  protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization)
  {
    Newtonsoft.Json.Serialization.JsonProperty jsonProperty = base.CreateProperty(member, memberSerialization);
    if ((jsonProperty.PropertyType == typeof(string)))
    {
      // Properties set to ignore nulls keep the plain provider, so they are still left out rather
      // than written as empty text.
      if (jsonProperty.NullValueHandling.GetValueOrDefault() != Newtonsoft.Json.NullValueHandling.Ignore)
      {
        jsonProperty.ValueProvider = new EmptyStringContractResolver.EmptyStringValueProvider(jsonProperty.ValueProvider);
      }
    }
    return jsonProperty;

  }
  sealed class EmptyStringValueProvider : Newtonsoft.Json.Serialization.IValueProvider
  {
    Newtonsoft.Json.Serialization.IValueProvider inner;
    public EmptyStringValueProvider(Newtonsoft.Json.Serialization.IValueProvider inner)
    {
      if ((inner == null))
      {
        throw new System.ArgumentNullException(StringResolver.Resolve(539506787));
      }
      this.inner = inner;
    }
    public object GetValue(object target)
    {
      // For example, a null Title is serialized as "title": "" instead of null.
      object value = inner.GetValue(target);
      if ((value == null))
      {
        return string.Empty;
      }
      return value;

    }
    public void SetValue(object target, object value)
    {
      inner.SetValue(target, value);
    }
  }
}
