/*
 * Describes a data type built from a source Type, with a name, a description, flags for optional,
 * pair and hidden, and a category. The first constructor picks the description from a fixed set by
 * DataKind and leaves Kind at its default. The second constructor takes the description, kind and
 * element type as given. A pair descriptor exposes the source type's first two generic arguments.
 */
using System;

internal sealed class DataTypeDescriptor
{
    #region Fields
    private readonly Type m_sourceType;
    public string Name;
    public bool IsOptional;
    /// <summary>
    /// No constructor sets IsPair, so it stays false unless a caller sets it.
    /// </summary>
    public bool IsPair;
    public bool IsHidden;
    public TypeCategory Kind;
    public string Group;
    public string Category;
    public Type ElementType;
    private string m_description;
    #endregion Fields

    #region Constructors
    public DataTypeDescriptor(Type sourceType, string name, DataKind dataKind, bool isOptional = false)
    {
        m_sourceType = sourceType;
        // Only the second constructor sets a category, so this one always uses the default.
        Kind = default;
        IsOptional = isOptional;
        Name = name;
        switch (dataKind)
        {
            case DataKind.Identifier:
                SetDescription(StringTable.kjf(1874159614));
                return;
            case DataKind.Text:
                SetDescription(StringTable.kjf(1874159600));
                return;
            case DataKind.Integer:
                SetDescription(StringTable.kjf(1874159807));
                return;
            case DataKind.Boolean:
                SetDescription(StringTable.kjf(1874159871));
                return;
            case DataKind.Date:
                SetDescription(StringTable.kjf(1874159989));
                return;
            case DataKind.Binary:
                SetDescription(StringTable.kjf(1874119948));
                return;
            // Double and Single get the same description text.
            case DataKind.Double:
                SetDescription(StringTable.kjf(1874159843));
                return;
            case DataKind.Single:
                SetDescription(StringTable.kjf(1874159843));
                return;
            case DataKind.Reference:
                SetDescription(StringTable.kjf(1874154909));
                return;
        }
        // Every listed case returns, so only a DataKind value with no case reaches this line, such
        // as an undefined number cast to the enum.
        throw new ArgumentException();
    }//DataTypeDescriptor()

    public DataTypeDescriptor(Type sourceType, string name, string description, TypeCategory kind, bool isOptional = false, Type? elementType = null)
    {
        m_sourceType = sourceType;
        SetDescription(description);
        Name = name;
        Kind = kind;
        IsOptional = isOptional;
        ElementType = elementType;
    }//DataTypeDescriptor()
    #endregion Constructors

    #region Methods
    public Type GetSourceType()
    {
        return m_sourceType;
    }//GetSourceType()

    /// <summary>
    /// Returns an empty array unless IsPair is set. For a pair the source type must have at least
    /// two generic arguments, or the index throws. For a Dictionary&lt;string, int&gt; source, the
    /// result holds string and int.
    /// </summary>
    public Type[] GetTypeArguments()
    {
        if (!IsPair)
            return new Type[0];

        Type keyType = GetSourceType().GetGenericArguments()[0];
        Type valueType = GetSourceType().GetGenericArguments()[1];
        return new Type[] { keyType, valueType };
    }//GetTypeArguments()

    public string GetDescription()
    {
        return m_description;
    }//GetDescription()

    private void SetDescription(string description)
    {
        m_description = description;
    }//SetDescription()
    #endregion Methods
}//DataTypeDescriptor
