/*
 * Adds two custom FluentValidation rules that let a null value pass and otherwise report one
 * failure per unmet condition rather than stopping at the first.
 */
using FluentValidation;

internal static class ValidationExtensions3
{
	/// <summary>
	/// Fails once for each part that holds a value, text, dropdown value, selected key, selected
	/// entry or date, so one property can yield several failures.
	/// </summary>
	public static IRuleBuilderOptionsConditions<T, BoxCadProperty> MustBeUnset<T>(this IRuleBuilder<T, BoxCadProperty> ruleBuilder)
	{
		return ruleBuilder.Custom(delegate(BoxCadProperty property, ValidationContext<T> context)
		{
			if (property == null)
			{
				return;
			}
			if (!string.IsNullOrEmpty(property.GetTextValue()))
			{
				context.AddFailure(ResourceStringLoader.LookupString(1372582795) + property.GetPropertyName() + ResourceStringLoader.LookupString(1372582779));
			}
			// Dropdown parts are checked only when a dropdown exists.
			if (property.GetDropdown() != null)
			{
				if (!string.IsNullOrEmpty(property.GetDropdown().Value))
				{
					context.AddFailure(ResourceStringLoader.LookupString(1372582795) + property.GetPropertyName() + ResourceStringLoader.LookupString(1372582692));
				}
				if (!string.IsNullOrEmpty(property.GetDropdown().SelectedKey))
				{
					context.AddFailure(ResourceStringLoader.LookupString(1372582795) + property.GetPropertyName() + ResourceStringLoader.LookupString(1372582593));
				}
				if (property.GetDropdown().SelectedEntry != null)
				{
					context.AddFailure(ResourceStringLoader.LookupString(1372582795) + property.GetPropertyName() + ResourceStringLoader.LookupString(1372582518));
				}
			}
			if (property.GetDateValue() != null)
			{
				context.AddFailure(ResourceStringLoader.LookupString(1372582795) + property.GetPropertyName() + ResourceStringLoader.LookupString(1372582441));
			}
		});
	}

	public static IRuleBuilderOptionsConditions<T, CadBoxFilter> MustBeFullyDefined<T>(this IRuleBuilder<T, CadBoxFilter> ruleBuilder)
	{
		return ruleBuilder.Custom(delegate(CadBoxFilter filter, ValidationContext<T> context)
		{
			if (filter == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(filter.Name))
			{
				context.AddFailure(ResourceStringLoader.LookupString(1372583363));
			}
			if (string.IsNullOrEmpty(filter.GetOwner()))
			{
				// The message is prefixed with Name, which may itself be empty at this point.
				context.AddFailure(filter.Name + ResourceStringLoader.LookupString(1372583301));
			}
			// Dates are checked only when an owner is set and differs from one looked-up string; a
			// null or zero value counts as missing.
			if (!string.IsNullOrEmpty(filter.GetOwner()) && filter.GetOwner() != ResourceStringLoader.LookupString(1372567533))
			{
				uint? num = filter.Deadline;
				if (num == null || (long)num.Value == 0L)
				{
					context.AddFailure(filter.Name + ResourceStringLoader.LookupString(1372583223));
				}
				uint? num2 = filter.GetStartDate();
				if (num2 == null || (long)num2.Value == 0L)
				{
					context.AddFailure(filter.Name + ResourceStringLoader.LookupString(1372583113));
				}
				uint? num3 = filter.GetEndDate();
				if (num3 == null || (long)num3.Value == 0L)
				{
					context.AddFailure(filter.Name + ResourceStringLoader.LookupString(1372582979));
				}
			}
		});
	}
}
