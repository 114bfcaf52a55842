using Calbedex.Plugins.Core.RPC;
using FluentValidation;

/// <summary>
/// Validations for the CAD Column List. For our back-end to function correctly.
/// </summary>
internal sealed class BoxCadColumnValidator : ValidatorBase<BoxCADColumn>
{
	/// <summary>
	/// Each column needs a positive width, a set (non-empty) property definition master ID, a non-zero
	/// value type and a non-empty name.
	/// </summary>
	public BoxCadColumnValidator()
	{
		this.RuleFor(box => box.ColumnWidth).Must(width =>
		{
			return width > 0;
		});
		this.RuleFor(box => box.PropertyDefinitionMasterID).Must(id =>
		{
			return id != System.Guid.Empty;
		});
		this.RuleFor(box => box.ValueType).Must(valueType =>
		{
			return valueType != 0;
		});
		this.RuleFor(box => box.Name).NotNull().NotEmpty();
	}
}
