/*
 * Holds a bqh list reference that stays null until it is assigned.
 */
using System.Collections.Generic;

internal sealed class ItemListHolder
{
    private List<bqh> items;

    public List<bqh> Items
    {
        get
        {
            var e = this;
            return e.items;
        }

        set
        {
            items = value;
        }
    }
}
