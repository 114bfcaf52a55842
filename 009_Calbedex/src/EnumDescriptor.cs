/*
 * Describes an enum type for display, with a name read once at construction and the Enum object
 * kind.
 */
using System;
using System.Linq;

internal sealed class EnumDescriptor : GeometryTypeBase
{
    #region Fields
    private readonly string m_typeName;
    public LabeledCode[] Members;
    #endregion Fields

    #region Constructors
    public EnumDescriptor(Type enumType, LabeledCode[] members) : base(enumType)
    {
        // The display name is the first tag of the display-style contract, and First throws if
        // that contract has no tags.
        m_typeName = ContractFactory.CreateContract(enumType, NameStyle.Display).GetTags().First();
        Members = members;
    }//EnumDescriptor()
    #endregion Constructors

    #region Methods
    public override string GetName()
    {
        return m_typeName;
    }//GetTypeName()

    public override ObjectKind GetUnits()
    {
        return ObjectKind.Enum;
    }//GetUnits()
    #endregion Methods
}//EnumDescriptor
