/*
 * Event data with a label, a source operation, an active flag, two lists of T and clipping planes;
 * its text form appends Label to a looked-up prefix.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Comments.Models;

internal sealed class ItemEventArgs<T> : EventArgs
{
  public string Label;
  public AnchoredOperation Source;
  public bool IsActive;
  public List<T> FirstList;
  public List<T> SecondList;
  public List<BoxCommentLocationModelClippingPlane> ClippingPlanes;

  public override string ToString()
  {
    return ResourceStringLoader.LookupString(1372530287) + this.Label;
  }
}
