/*
 * Sets up validation for an UploadDescriptor. Enabled descriptors get one rule group, and exactly
 * one of two further groups applies, depending on whether Owner is null. Private helpers split a
 * path string around a separator or test whether a string parses as XML.
 */
using FluentValidation;

internal sealed partial class ItemValidator2 : ValidatorBase<UploadDescriptor>
{
	public ItemValidator2()
	{
		// With Stop, FluentValidation runs no later rules once one rule fails.
		ClassLevelCascadeMode = CascadeMode.Stop;
		When(
			(UploadDescriptor e) => e.IsEnabled(),
			ConfigureEnabledRules
		);
		When(
			(UploadDescriptor e) => e.Owner == null,
			ConfigureMissingOwnerRules
		);
		When(
			(UploadDescriptor e) => e.Owner != null,
			ConfigureOwnerRules
		);
	}

	private static string GenerateRuleSetName(string path)
	{
		// If the separator is absent, the whole path is returned; if it is at index 0, the result
		// is an empty string.
		int num = path.IndexOf(StringTable.Get(1874073757), System.StringComparison.Ordinal);
		if (num == 0)
		{
			return string.Empty;
		}
		if (num == -1)
		{
			return path;
		}
		return path.Substring(0, num);
	}

	private static string GetTokenPath(string path)
	{
		int num = path.IndexOf(StringTable.Get(1874073757), System.StringComparison.Ordinal);
		// If neither separator occurs, num stays -1 and Substring throws
		// ArgumentOutOfRangeException.
		if (num < 0)
		{
			num = path.IndexOf(StringTable.Get(1874073736), System.StringComparison.Ordinal);
		}
		return path.Substring(num);
	}

	private static bool IsRoomFile(string path)
	{
		try
		{
			// The argument is parsed as XML text, not opened as a file; any well-formed document
			// returns true.
			System.Xml.Linq.XDocument.Parse(path);
			return true;
		}
		catch (System.Xml.XmlException)
		{
			return false;
		}
	}
}
