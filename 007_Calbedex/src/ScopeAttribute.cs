using System;

/// <summary>
/// Marks a class, parameter or generic parameter with a subject and a scope.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Parameter | AttributeTargets.GenericParameter)]
public sealed class ScopeAttribute : Attribute
{
    /// <summary>
    /// The subject.
    /// </summary>
    private readonly SubjectKind subject;

    /// <summary>
    /// The scope.
    /// </summary>
    private readonly ScopeTargets scope;

    /// <summary>
    /// Initializes a new instance of the <see cref="ScopeAttribute"/> class.
    /// </summary>
    /// <param name="subject">The subject.</param>
    /// <param name="scope">The scope.</param>
    public ScopeAttribute(SubjectKind subject, ScopeTargets scope)
    {
        // Both values are stored once here and never change, so one attribute instance always
        // reports the same subject and scope.
        this.subject = subject;
        this.scope = scope;
    }

    /// <summary>
    /// Gets the subject.
    /// </summary>
    [UsedImplicitly]
    public SubjectKind Subject
    {
        get
        {
            return subject;
        }
    }

    /// <summary>
    /// Gets the scope.
    /// </summary>
    [UsedImplicitly]
    public ScopeTargets Scope
    {
        get
        {
            return scope;
        }
    }
}
