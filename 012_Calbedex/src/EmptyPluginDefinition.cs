/*
 * A plugin definition with an empty name and no required features that is disabled by default and
 * serves as its own default instance.
 */
using System.Collections.Generic;

internal sealed class EmptyPluginDefinition : PluginDefinition
{
    public sealed override string GetName()
    {
        return "";
    }

    public sealed override IReadOnlyList<string> GetRequiredFeatures()
    {
        return new List<string>();
    }

    public sealed override PluginStep GetDefaultInstance()
    {
        return this;
    }

    public sealed override PluginStep CreateSteps()
    {
        // The composite holds this definition at index 0 and a new DefaultStep at index 1, in that
        // order.
        var steps = new PluginStep[2];
        steps[0] = this;
        steps[1] = new DefaultStep();
        return new CompositePluginStep(steps);
    }

    public sealed override bool IsEnabledByDefault()
    {
        return false;
    }
}
