/*
 * Holds callbacks for validating drawing files: a nested polymorphic check, shared error text, a
 * control-character check on strings and a category test.
 */
using System;
using FluentValidation;
using FluentValidation.Validators;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class ItemValidator : ValidatorBase<DrawingFile>
{
	[Serializable]
	private sealed class RuleDelegates
	{
		public static readonly RuleDelegates Instance = new RuleDelegates();

		public static Action<PolymorphicValidator<DrawingFile, DrawingFile>> ConfigureAction;

		public static Func<DrawingFile, string> DisplayNameSelector;

		public static Func<DrawingFile, string> MessageSelector;

		public static Func<string, bool> NonEmptyPredicate;

		public static Func<DrawingFile, bool> LinkedItemPredicate;

		public static Func<DrawingFile, string> NameSelector;

		/// <summary>
		/// Registers a PluginDataValidator for DrawingFile instances within the polymorphic rule.
		/// </summary>
		internal void ConfigureRules(PolymorphicValidator<DrawingFile, DrawingFile> validator)
		{
			validator.Add<DrawingFile>((IValidator<DrawingFile>)new PluginDataValidator(), Array.Empty<string>());
		}

		internal string GetDisplayName(DrawingFile file)
		{
			return ErrorCatalog.gbo.Render();
		}

		/// <summary>
		/// Same text as GetDisplayName, ignoring the file.
		/// </summary>
		internal string GetErrorMessage(DrawingFile file)
		{
			return ErrorCatalog.gbo.Render();
		}

		/// <summary>
		/// True when text has no control character; emptiness isn't checked here.
		/// </summary>
		internal bool IsNotEmptyString(string text)
		{
			return !PathUtils.ContainsControlChar(text);
		}

		internal bool HasLinkedItem(DrawingFile file)
		{
			return file.Category != null;
		}

		/// <summary>
		/// Renders gcs from the file's name and category.
		/// </summary>
		internal string GetCombinedName(DrawingFile file)
		{
			string name = file.Name;
			return ErrorCatalog.gcs(name, file.Category).Render();
		}
	}
}
