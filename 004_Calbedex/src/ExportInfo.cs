using System;
using System.Collections.Generic;

internal sealed class ExportInfo
{
	public string Name;

	public string Code;

	public string Description;

	public List<MappingEntry> Stages;

	public ExportOwner Owner;
}
