using System;
using System.Collections.Generic;

internal sealed class ImportRequest
{
	public string Title;

	public List<Entry> Items;

	public bool IsExpanded;

	public bool IsSelected;

	public ImportGroup Parent;

	public string Code;

	public bool IsEnabled;

	public bool IsHidden;
}
