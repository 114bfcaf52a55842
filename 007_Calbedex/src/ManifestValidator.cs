/*
 * Checks a record's directory for a CONTENTS file and validates that file's XML. The XML checks
 * load the file, require a non-blank LibType on the root element, and require a child that carries
 * a UniqueId attribute. Every problem is reported through context.AddFailure rather than thrown. A
 * failure that makes later checks pointless returns early.
 */
using FluentValidation;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

internal sealed class ManifestValidator : ValidatorBase<DataRecord>
{
	private static bool HasContentsFile(string directory)
	{
		// GetFiles returns full paths, so "CONTENTS" anywhere in the path matches, including in
		// the directory name; the match is case-sensitive.
		return Array.Exists(Directory.GetFiles(directory), (string file) => file.Contains("CONTENTS"));
	}

	private static void RequireAttributeValue(XElement element, string attributeName, ValidationContext<DataRecord> context, string recordId)
	{
		XAttribute xAttribute = element.Attribute(attributeName);
		// A missing attribute and a blank or whitespace-only value fail alike.
		if (xAttribute == null || string.IsNullOrWhiteSpace(xAttribute.Value))
		{
			context.AddFailure("Leistung " + recordId + " mit dem " + element.Name.LocalName + " mit der Kennung '" + attributeName + "' erwartet einen Wert.");
		}
	}

	private static void ValidateContentsFile(string directory, ValidationContext<DataRecord> context)
	{
		// With no instance the id is null, and the messages then show an empty id.
		string id = context.InstanceToValidate?.dje_zE2JVMHCL3EUDT42_dortatix;
		// Takes the first path, in GetFiles order, that contains "CONTENTS" but not "Title".
		string text = Directory.GetFiles(directory).FirstOrDefault((string file) => file.Contains("CONTENTS") && !file.Contains("Title"));
		if (text == null)
		{
			context.AddFailure("Leistung " + id + " muss eine CONTENTS.xml Datei enthalten.");
			return;
		}
		XDocument xDocument;
		// Any load exception, I/O or XML, becomes a failure carrying its message.
		try
		{
			xDocument = XDocument.Load(text);
		}
		catch (Exception reason)
		{
			context.AddFailure("Leistung " + id + " konnte die CONTENTS.xml Datei nicht laden, weil " + reason.Message);
			return;
		}
		XElement root = xDocument.Root;
		if (root == null)
		{
			context.AddFailure("Leistung " + id + " enthält eine CONTENTS.xml Datei ohne Wurzelelement.");
			return;
		}
		RequireAttributeValue(root, "LibType", context, id);
		// Only direct children of the root are searched; the root's own attributes do not count.
		if (root.Elements().FirstOrDefault((XElement child) => child.Attribute("UniqueId") != null) == null)
		{
			context.AddFailure("Leistung " + id + " enthält einen UniqueId innerhalb der CONTENTS.xml.");
			return;
		}
	}
}
