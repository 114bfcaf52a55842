using System;

/// <summary>
/// A section holding a threshold that must be greater than zero.
/// </summary>
internal sealed class PositiveThreshold : Section
{
    public double Threshold;

    /// <summary>
    /// Creates the section.
    /// </summary>
    /// <exception cref="ArgumentException">Thrown if <paramref name="threshold"/> is not greater than zero.</exception>
    public PositiveThreshold(SectionContext context, double? value, double threshold) : base(context, value)
    {
        // Zero and negative values are both rejected; the check runs after the base constructor
        // has already taken the context and value.
        if (threshold <= 0d)
        {
            throw new ArgumentException("The threshold must be greater than zero.");
        }

        Threshold = threshold;
    }

    /// <summary>
    /// Fixes the kind to Threshold for every instance of this section.
    /// </summary>
    protected override Section.SectionKind GetKind() => Section.SectionKind.Threshold;

    protected override string GetLabel() => "Calbedex.VersionCheck_VersionFormat";
}
