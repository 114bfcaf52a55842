/*
 * Validates a whole ThemedView by passing it, through FluentValidation's inheritance validator, to
 * an ItemValidator5 built with the same isRequired flag.
 */
using System;
using FluentValidation;
using FluentValidation.Validators;

internal sealed class ItemValidator6 : ValidatorBase<ThemedView>
{
	public ItemValidator6(bool isRequired)
	{
		ValidatorRegistrar registrar = new ValidatorRegistrar { isRequired = isRequired };
		// WithName calls FormatLabel for each validated view, so each failure is named by that
		// view's SourcePath between two fixed strings.
		RuleFor(view => view).SetInheritanceValidator(registrar.RegisterValidator).WithName(LabelCache.Instance.FormatLabel);
	}

	private sealed class ValidatorRegistrar
	{
		public bool isRequired;

		internal void RegisterValidator(PolymorphicValidator<ThemedView, ThemedView> validator)
		{
			validator.Add<ThemedView>(new ItemValidator5(isRequired), Array.Empty<string>());
		}
	}

	[Serializable]
	private sealed class LabelCache
	{
		public static Func<ThemedView, string> labelSelector;
		public static readonly LabelCache Instance = new LabelCache();

		internal string FormatLabel(ThemedView view)
		{
			return StringTable.kjf(1874090724) + view.SourcePath + StringTable.kjf(1874128287);
		}
	}
}
