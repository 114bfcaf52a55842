/*
 * Writes a schema for a project type to a stream. The writer collects the types to export from the
 * project type and the current document, then writes each one in name order with a single shared
 * name map. After all WriteType calls, it writes the writer's referenced types in name order and
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class SchemaExporter
{
	public static void ExportTypes(Stream target, Type projectType, string currentDocument, TokenReplacer options, IPackageBuilder progress, bool _exportAbort)
	{
		IPackageBuilder value = progress;
		TokenReplacer exportOptions = options;
		// Null options become new options marked private, and null progress falls back to a
		// default export context.
		if (options == null)
		{
			exportOptions = new TokenReplacer();
			TokenReplacer exportOptions2 = exportOptions;
			exportOptions2.IsPrivate = true;
		}
		value = progress ?? new DefaultExportContext();
		SchemaWriter schemaWriter = new SchemaWriter(exportOptions, target, value, _exportAbort);
		schemaWriter.CollectTypes(currentDocument, null, null, projectType, true, out var endIfcClassesToExport, 0, null);
		Dictionary<string, string> typesToMap = new Dictionary<string, string>();
		foreach (Type current in endIfcClassesToExport.OrderBy((Type e) => e.Name))
		{
			schemaWriter.WriteType(current, typesToMap);
		}
		foreach (Type current2 in from e in schemaWriter.ReferencedTypes
		orderby e.Name
		select e)
		{
			schemaWriter.WriteReferencedType(current2);
		}
		schemaWriter.Finish();
	}
}
