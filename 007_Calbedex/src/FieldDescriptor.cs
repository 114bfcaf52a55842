/*
 * Describes one field by name and CLR type and caches facts about that type: nullability,
 * collection, nullable enum, nullable value type, read-only. It also holds whether the field is
 * required and an optional label. The constructor computes every flag once through ClrTypeHelper,
 * so each getter just returns a stored value.
 */
using System;

internal struct FieldDescriptor
{
    public Type FieldType;

    public string FieldName;

    private readonly bool _isNullable;

    private readonly bool _isCollection;

    private readonly bool _isNullableEnum;

    private readonly bool _isNullableValue;

    private readonly bool _hasLabel;

    private readonly string _label;

    private readonly bool _isRequired;

    private readonly bool _isReadOnly;

    /// <summary>
    /// The flags reflect the type passed here. Reassigning the public FieldType field later does
    /// not recompute them.
    /// </summary>
    public FieldDescriptor(string fieldName, Type fieldType, bool isRequired)
    {
        FieldType = fieldType;
        FieldName = fieldName;
        _isNullable = ClrTypeHelper.IsNullable(FieldType);
        _isCollection = ClrTypeHelper.IsCollection(FieldType);
        // The && stops GetUnderlyingType's result from being dereferenced unless the helper has
        // first reported a nullable value type.
        _isNullableEnum = ClrTypeHelper.IsNullableValueType(FieldType) && (Nullable.GetUnderlyingType(FieldType)).IsEnum;
        _isNullableValue = ClrTypeHelper.IsNullableValueType(FieldType) && ClrTypeHelper.IsValueType(Nullable.GetUnderlyingType(FieldType));
        _hasLabel = false;
        _label = null;
        _isRequired = isRequired;
        _isReadOnly = ClrTypeHelper.IsReadOnlyType(FieldType);
    }

    /// <summary>
    /// HasLabel becomes true even when the label is empty or whitespace. In that case GetLabel
    /// returns null.
    /// </summary>
    public FieldDescriptor(string fieldName, Type fieldType, bool isRequired, string label)
        : this(fieldName, fieldType, isRequired)
    {
        _hasLabel = true;
        _label = (string.IsNullOrWhiteSpace(label)) ? null : label;
    }

    public bool IsNullable()
    {
        return this._isNullable;
    }

    public bool IsCollection()
    {
        return this._isCollection;
    }

    public bool IsNullableEnum()
    {
        return this._isNullableEnum;
    }

    public bool IsNullableValue()
    {
        return this._isNullableValue;
    }

    /// <summary>
    /// True only for a nullable type that is not also a collection.
    /// </summary>
    public bool IsNullableNonCollection()
    {
        if (!IsNullable()) {
            return false;
        }
        return !IsCollection();
    }

    public bool HasLabel()
    {
        return this._hasLabel;
    }

    public string GetLabel()
    {
        return this._label;
    }

    public bool IsRequired()
    {
        return this._isRequired;
    }

    public bool IsReadOnly()
    {
        return this._isReadOnly;
    }
}
