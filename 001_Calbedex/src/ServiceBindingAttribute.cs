using System;

/// <summary>
/// Marks a type or parameter as bound by a service provider
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Parameter | AttributeTargets.GenericParameter)]
public sealed class ServiceBindingAttribute : Attribute
{
    /// <summary>
    /// The two values are fixed at construction and exposed only through read-only properties.
    /// </summary>
    private readonly BindingKind provider;
    private readonly BindingScope scope;

    public ServiceBindingAttribute(BindingKind provider, BindingScope scope)
    {
        this.provider = provider;
        this.scope = scope;
    }

    [UsedImplicitly]
    public BindingKind Provider
    {
        get { return provider; }
    }

    [UsedImplicitly]
    public BindingScope Scope
    {
        get { return scope; }
    }
}
