/*
 * Roster subclass holding a priority, a capacity and a list of titled orders, with no checks.
 * entries stays null until SetEntries is called, and the list is shared by reference with callers.
 */
using System.Collections.Generic;

internal sealed class Roster : RosterBase
{
    public int Priority
    {
        get
        {
            return this.priority;
        }

        set
        {
            this.priority = value;
        }
    }

    public int Capacity
    {
        get
        {
            return this.capacity;
        }

        set
        {
            this.capacity = value;
        }
    }

    public List<TitledOrder> GetEntries()
    {
        return this.entries;
    }

    public void SetEntries(List<TitledOrder> value)
    {
        this.entries = value;
    }

    private int priority;
    private int capacity;
    private List<TitledOrder> entries;
}
