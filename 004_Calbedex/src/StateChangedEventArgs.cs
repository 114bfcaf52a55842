using System;
using System.Collections.Generic;

internal sealed class StateChangedEventArgs : EventArgs
{
	public bool IsOpen;

	public bool IsBusy;
}
