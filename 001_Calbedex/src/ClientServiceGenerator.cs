/*
 * Implements IScheduleBuilder by returning a new ApiDocBuilder over the given linker and settings
 * on each call.
 */
using System.Collections.Generic;

internal sealed class ClientServiceGenerator : IScheduleBuilder
{
    public ProxyGeneratorBase BuildSchedule(TermLinker linker, List<ProjectSettings> settings, List<OperationContext> contexts, int count)
    {
        return new ApiDocBuilder(linker, settings);
    }
}
