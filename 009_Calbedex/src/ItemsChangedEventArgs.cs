/*
 * Event data held in public fields: a label, a source measurement, an active flag, added and
 * removed items, and clipping planes. ToString shows only the label.
 */
using Calbedex.Plugins.Core.Comments.Models;
using System;
using System.Collections.Generic;

internal sealed class ItemsChangedEventArgs<T> : EventArgs
{
    public string label;

    public Measurement source;

    public bool isActive;

    public List<T> addedItems;

    public List<T> removedItems;

    public List<BoxCommentLocationModelClippingPlane> clippingPlanes;

    public override string ToString()
    {
        return "Label: " + this.label;
    }
}
