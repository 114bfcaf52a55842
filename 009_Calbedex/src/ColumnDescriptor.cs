/*
 * Describes a column by its name and value type. The type is classified once at construction
 * through ContractFactory checks, and the results are stored in readonly flags that the accessor
 * methods return unchanged.
 */
using System;

internal struct ColumnDescriptor
{
    public Type ValueType;

    public string Name;

    private readonly bool isSimple;

    private readonly bool isCollection;

    private readonly bool isNullableEnum;

    private readonly bool isNullableSimple;

    private readonly bool hasCustomLabel;

    private readonly string customLabel;

    private readonly bool isRequired;

    private readonly bool isReadOnly;

    public ColumnDescriptor(string name, Type valueType, bool isRequired)
    {
        this.ValueType = valueType;
        this.Name = name;
        this.isSimple = ContractFactory.IsGenericType(this.ValueType);
        this.isCollection = ContractFactory.IsCollectionType(this.ValueType);
        // Both nullable flags use short-circuiting &&, so Nullable.GetUnderlyingType is only
        // reached for types that ContractFactory reports as nullable.
        this.isNullableEnum = ContractFactory.IsNullableType(this.ValueType) && Nullable.GetUnderlyingType(this.ValueType).IsEnum;
        this.isNullableSimple = ContractFactory.IsNullableType(this.ValueType) && ContractFactory.IsPlainValueType(Nullable.GetUnderlyingType(this.ValueType));
        this.hasCustomLabel = false;
        this.customLabel = null;
        this.isRequired = isRequired;
        // Read-only status comes only from the decimal check, never from a constructor argument.
        this.isReadOnly = ContractFactory.IsDecimalType(this.ValueType);
    }

    public ColumnDescriptor(string name, Type valueType, bool isRequired, string label)
        : this(name, valueType, isRequired)
    {
        this.hasCustomLabel = true;
        // A blank or whitespace label still sets hasCustomLabel to true, but CustomLabel() then
        // returns null.
        this.customLabel = string.IsNullOrWhiteSpace(label) ? null : label;
    }

    public bool IsSimple()
    {
        return this.isSimple;
    }

    public bool IsCollection()
    {
        return this.isCollection;
    }

    public bool IsNullableEnum()
    {
        return this.isNullableEnum;
    }

    public bool IsNullableSimple()
    {
        return this.isNullableSimple;
    }

    /// <summary>
    /// True only when the type is simple and is not a collection.
    /// </summary>
    public bool IsSimpleScalar()
    {
        if (!this.IsSimple())
        {
            return false;
        }

        return !this.IsCollection();
    }

    public bool HasCustomLabel()
    {
        return this.hasCustomLabel;
    }

    public string CustomLabel()
    {
        return this.customLabel;
    }

    public bool IsRequired()
    {
        return this.isRequired;
    }

    public bool IsReadOnly()
    {
        return this.isReadOnly;
    }
}
