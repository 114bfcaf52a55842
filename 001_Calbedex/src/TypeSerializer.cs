/*
 * Writes a type and the types it references into a stream through ZipModelExporter. A missing
 * linker is replaced by a new one with LinkOnce set, and a missing schedule builder by a
 * BoxSyncTaskFactory. The contract is written first because it yields the collected types; their
 * classes follow, the exporter's img types are registered next, and GenerateFiles runs last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class TypeSerializer
{
    public static void SerializeToStream(Stream fileStream, Type type, String name, TermLinker termLinker, IScheduleBuilder scheduleBuilder, Boolean throwForEmptyEntities)
    {
        TermLinker linker = termLinker;

        if (termLinker == null)
        {
            linker = new TermLinker();
            linker.LinkOnce = true;
        }

        IScheduleBuilder builder = scheduleBuilder;

        if (scheduleBuilder == null)
        {
            builder = new BoxSyncTaskFactory();
        }

        ZipModelExporter exporter = new ZipModelExporter(linker, fileStream, builder, throwForEmptyEntities);

        HashSet<Type> collectedTypes;
        exporter.WriteContract(name, null, null, type, true, out collectedTypes, 0, null);

        Dictionary<String, String> typeNames = new Dictionary<String, String>();

        // Sorting by name makes the write order independent of the HashSet's iteration order.
        foreach (Type collectedType in collectedTypes.OrderBy(t => t.Name))
        {
            exporter.WriteClass(collectedType, typeNames);
        }

        foreach (Type registeredType in exporter.img.OrderBy(t => t.Name))
        {
            exporter.RegisterType(registeredType);
        }

        exporter.GenerateFiles();
    }
}
