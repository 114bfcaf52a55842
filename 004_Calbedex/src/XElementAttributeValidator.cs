/*
 * Checks that an XML element has attributes and a dataType attribute. With Stop cascade, the first
 * failing rule ends validation, so only its error code is reported.
 */
using FluentValidation;
using System.Xml.Linq;


internal sealed class XElementAttributeValidator : AbstractValidator<XElement>
{
    public XElementAttributeValidator()
    {
        ClassLevelCascadeMode = CascadeMode.Stop;

        RuleFor(xml => xml.HasAttributes).Equal(true).WithErrorCode(errorCode: StringTable.Get(-1170390947));
        RuleFor(xml => xml.Attribute("dataType")).NotNull().WithErrorCode(errorCode: StringTable.Get(-1170390879));
    }
}
