/*
 * Base for values identified by a string key. Equality and hashing both go through GetKey, so
 * instances with equal keys compare equal whatever their concrete type.
 */
using System.Collections.Generic;

internal abstract class EquatableEntity : IValueKey, System.IEquatable<IValueKey>
{
    public virtual bool Equals(IValueKey other)
    {
        if (other == null) return false;
        
        return this.GetKey() == other.GetKey();
    }
    
    public override bool Equals(object other) => Equals(other as IValueKey);
    
    public override int GetHashCode()
    {
        return this.GetKey().GetHashCode();
    }
    
    public abstract string GetKey();

    public abstract IReadOnlyList<string> GetTags();

    public abstract IValueKey Normalize();

    public abstract IValueKey MakeNullable();

    /// <summary>
    /// Clone through the interface is routed to MakeNullable.
    /// </summary>
    IValueKey IValueKey.Clone() => MakeNullable();

    public abstract bool IsValid();
}
