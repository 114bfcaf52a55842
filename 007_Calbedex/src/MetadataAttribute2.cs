/*
 * Attribute allowed several times on one method or parameter, carrying a label, an integer order
 * and a hint as plain settable properties; Label and Hint are themselves marked with
 * MetadataAttribute3.
 */
using System;

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, AllowMultiple = true)]
public sealed class MetadataAttribute2 : Attribute
{
    private string label;

    private int order;

    private string hint;

    [MetadataAttribute3]
    public string Label
    {
        get
        {
            return label;
        }
        set
        {
            label = value;
        }
    }

    public int Order
    {
        get
        {
            return order;
        }
        set
        {
            order = value;
        }
    }

    [MetadataAttribute3]
    public string Hint
    {
        get
        {
            return hint;
        }
        set
        {
            hint = value;
        }
    }
}
