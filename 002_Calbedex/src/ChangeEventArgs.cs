/*
 * Event data with a label, target section, visibility, added and removed item lists and clipping
 * planes; ToString prefixes the label.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;

internal sealed class ChangeEventArgs<T> : EventArgs
{
	public string Label;

	public Section Target;

	public bool IsVisible;

	public List<T> Added;

	public List<T> Removed;

	public List<BoxCommentLocationModelClippingPlane> ClippingPlanes;

	public override string ToString()
	{
		return StringResolver.ResolveString(-1736858875) + Label;
	}
}
