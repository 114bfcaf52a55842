/*
 * Defines two unrelated small types: ViewOptions, a mutable set of view settings read and written
 * through paired get/set methods, and StatusWrapper, which classifies a model status. No
 * ViewOptions setter validates its argument, so any int or bool is stored as given. A new instance
 * starts with every integer at zero and every flag false.
 */
using App.Cad.Api;

public sealed class ViewOptions
{
    private int priority;
    private int order;
    private int rank;
    private int slot;
    private bool locked;
    private bool hidden;
    private bool readOnly;
    private bool enabled;
    private bool isDefault;


    public int GetPriority()
    {
        return this.priority;
    }

    public void SetPriority(int value)
    {
        this.priority = value;
    }


    public int GetOrder()
    {
        return this.order;
    }


    public void SetOrder(int value)
    {
        this.order = value;
    }


    public int GetRank()
    {
        return this.rank;
    }

    public void SetRank(int value)
    {
        this.rank = value;
    }


    public int GetSlot()
    {
        return this.slot;
    }

    public void SetSlot(int value)
    {
        this.slot = value;
    }


    public bool GetLocked()
    {
        return this.locked;
    }


    public void SetLocked(bool value)
    {
        this.locked = value;
    }


    public bool GetHidden()
    {
        return this.hidden;
    }


    public void SetHidden(bool value)
    {
        this.hidden = value;
    }


    public bool GetReadOnly()
    {
        return this.readOnly;
    }

    public void SetReadOnly(bool value)
    {
        this.readOnly = value;
    }


    public bool GetEnabled()
    {
        return this.enabled;
    }


    public void SetEnabled(bool value)
    {
        this.enabled = value;
    }


    public bool GetDefault()
    {
        return this.isDefault;
    }


    public void SetDefault(bool value)
    {
        this.isDefault = value;
    }
}






/// <summary>
/// Status has a private setter, so only the constructor assigns it; default(StatusWrapper) holds
/// the default status.
/// </summary>
internal struct StatusWrapper
{
    public StatusWrapper(ModelStatus a)
    {
        this.Status = a;
    }


    public ModelStatus Status { get; private set; }


    /// <summary>
    /// Reports true both for Deprecated and for the default, unset status value. For example, a
    /// wrapper made with default(StatusWrapper) returns true, while any other non-default status
    /// returns false.
    /// </summary>
    public bool IsLegacyStatus()
    {
        if (this.Status != default(ModelStatus))
        {
            return this.Status == ModelStatus.Deprecated;
        }

        return true;
    }
}
