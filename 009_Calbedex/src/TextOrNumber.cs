/*
 * Declares a property attribute carrying one boolean flag, and an Outcome type pairing a success
 * flag with detail text.
 */
using System;

[AttributeUsage(AttributeTargets.Property)]
public sealed class PropertyFlagAttribute : Attribute
{
    private readonly bool value;
    public PropertyFlagAttribute(bool value) { this.value = value; }
    public bool GetFlag() => value;
}

public sealed class Outcome
{
    public bool IsSuccess;
    public string Detail;

    public Outcome(bool isSuccess, string detail) { IsSuccess = isSuccess; Detail = detail; }

    public static Outcome Failure(string detail) => new Outcome(false, detail);
    /// <summary>
    /// A success always carries an empty detail rather than null.
    /// </summary>
    public static Outcome Success() => new Outcome(true, string.Empty);
}
