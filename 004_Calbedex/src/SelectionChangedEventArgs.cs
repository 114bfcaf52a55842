using System;
using System.Collections.Generic;

public sealed class SelectionChangedEventArgs : EventArgs
{
	public bool IsSelected;

	public bool IsCleared;

	public DocumentInfo Viewer;

	public string Label;
}
