/*
 * Attaches a ProviderInfo to a constructor, method or property; the value is fixed when the
 * attribute is built and is read back through GetProvider.
 */
using System;

[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property)]
public sealed class ProviderAttribute : Attribute
{
    private readonly ProviderInfo _mLifestyle2023;

    public ProviderAttribute(ProviderInfo lifestyle) { this._mLifestyle2023 = lifestyle; }

    public ProviderInfo GetProvider()
    {
        return this._mLifestyle2023;
    }
}
