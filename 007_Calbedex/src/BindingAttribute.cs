/// <summary>
/// Attaches a binding to a parameter.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Parameter)]
public sealed class BindingAttribute : System.Attribute
{
    /// <summary>
    /// Set once in the constructor and never changed.
    /// </summary>
    private readonly Binding3 binding;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="filter">The binding.</param>
    public BindingAttribute(Binding3 filter) => binding = filter;
    public Binding3 GetBinding()
    {
        return binding;
    }
}
