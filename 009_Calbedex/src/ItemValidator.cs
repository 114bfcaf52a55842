/*
 * Declares a ProjectInfo validator whose only content is a nested holder of rule helpers. The
 * holder has static delegate slots with matching signatures and a shared instance whose methods
 * supply the rules.
 */
using System;
using FluentValidation.Validators;

internal sealed class ItemValidator : ValidatorBase<ProjectInfo>
{
	[System.Serializable]
	private sealed class ValidationRules
	{
		public static Action<PolymorphicValidator<ProjectInfo, ProjectInfo>> RuleConfigurer;

		public static Func<ProjectInfo, string> NameSelector;

		public static Func<ProjectInfo, string> TitleSelector;

		public static Func<string, bool> NameValidator;

		public static Func<ProjectInfo, bool> HasReference;

		public static Func<ProjectInfo, string> IdSelector;

		public static readonly ValidationRules Instance = new ValidationRules();

		/// <summary>
		/// Adds the PluginAbstractDataValidator for ProjectInfo, with no rule sets named.
		/// </summary>
		internal void ConfigureRules(PolymorphicValidator<ProjectInfo, ProjectInfo> validator)
		{
			validator.Add<ProjectInfo>(new PluginAbstractDataValidator(), Array.Empty<string>());
		}

		/// <summary>
		/// Null data and present data get the same rendered template message.
		/// </summary>
		internal string GetDefaultMessage(ProjectInfo data)
		{
			return MessageCatalog.MessageTemplate091.Render();
		}

		internal string GetNullMessage(ProjectInfo data)
		{
			return MessageCatalog.MessageTemplate091.Render();
		}

		internal bool IsValidName(string val)
		{
			return !PathHelpers.HasControlChar(val);
		}

		/// <summary>
		/// An item counts as linked only when its Category is set. GetCombinedName renders Name
		/// together with Category.
		/// </summary>
		internal bool HasLinkedItem(ProjectInfo d)
		{
			return d.Category != null;
		}

		internal string GetCombinedName(ProjectInfo root)
		{
			return MessageCatalog.CreateFromStringPairE(root.Name, root.Category).Render();
		}
	}
}
