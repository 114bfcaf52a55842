/*
 * ModelKey identifies a type by its name and units kind, both read once at construction, so it can
 * act as a set or dictionary key while still pointing back to the type it came from.
 * ModelInfoExtensions turns uncommitted model info into a cache stamp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;


internal sealed class ModelKey : IEquatable<ModelKey>
{
    private readonly string modelName;

    private readonly ObjectKind modelTag;

    /// <summary>
    /// The source type plays no part in equality, so keys built from different type objects with
    /// the same name and kind compare equal.
    /// </summary>
    private readonly TypeBase source;

    public ModelKey(TypeBase type)
    {
        // Name and kind are read only here, so later changes to the type do not change this key's
        // equality or hash.
        source = type;

        modelName = type.GetName();
        modelTag = type.GetUnits();
    } // ModelKey

    public string GetModelName()
    {
        return modelName;
    } // GetModelName

    public ObjectKind GetModelTag()
    {
        return modelTag;
    } // GetModelTag

    public TypeBase GetSource()
    {
        return source;
    } // GetSource

    public bool Equals(ModelKey other)
    {
        return GetModelName().Equals(other.GetModelName()) && GetModelTag() == other.GetModelTag();
    } // Equals

    public override bool Equals(object obj)
    {
        ModelKey other = obj as ModelKey;

        if (other == null)
        {
            return false;
        } // if

        return GetModelName().Equals(other.GetModelName()) && GetModelTag() == other.GetModelTag();
    } // Equals

    public override int GetHashCode()
    {
        string name = GetModelName();
        ObjectKind tag = GetModelTag();

        // The hash comes from the name joined to the kind's text, so equal keys always give the
        // same hash.
        return (name + tag.ToString()).GetHashCode();
    } // GetHashCode
} // ModelKey

internal static class ModelInfoExtensions
{
    public static CacheStamp ToRecord(this ViewModels.UncommittedModelInfo modelInfo)
    {
        // Null info gives a null stamp, not an empty one.
        if (modelInfo == null)
        {
            return null;
        } // if

        CacheStamp stamp = new CacheStamp();
        // The model id and the upload date are copied as they are.
        stamp.SetModelId(modelInfo.Id);
        stamp.SetUploadedDate(modelInfo.UploadedDate);

        return stamp;
    } // ToRecord
} // ModelInfoExtensions



