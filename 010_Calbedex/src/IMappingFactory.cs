/*
 * Builds a MappingResult from mapping entries and an IdMapping from a list of ids.
 */
using System.Collections.Generic;

internal interface IMappingFactory
{
    MappingResult CreateMapping(List<MappingEntry> entries);
    IdMapping CreateIdMapping(List<long> ids);
}
