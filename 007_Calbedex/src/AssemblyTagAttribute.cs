using System;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyTagAttribute : Attribute
{
    private readonly string value;

    public AssemblyTagAttribute([LabelAttribute6] string value)
    {
        this.value = value;
    }

    [LabelAttribute6]
    public string Value
    {
        get
        {
            return value;
        }
    }
}
