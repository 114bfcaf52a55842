/*
 * Holds a building model id plus error and warning lists, both starting empty rather than null.
 */
using System.Collections.Generic;

internal sealed class BuildingModelResult
{
    public long BuildingModelId { get; set; }

    public List<string> Errors { get; set; } = new List<string>();

    public List<string> Warnings { get; set; } = new List<string>();
}
