using System;

/// <summary>
/// A rule that a caller asserts did not hold (ValidationHelpers.ThrowIfFalse; 007's ConditionRules
/// throws it under the same name).
/// </summary>
internal sealed class RuleException : Exception
{
    public RuleException(string message) : base(message)
    {
    }
}
