/*
 * Column pipeline: each stage receives a writer, a context and properties, and can add columns or
 * definitions or set read-only.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IColumnWriter
{
    void AddColumn(PluginWeb_CustomColumn column);
    void AddColumnDefinition(ColumnDefinition definition);
    void SetReadOnly(bool readOnly);
}

internal interface IPipelineStage
{
    void Process(IColumnWriter writer, PipelineContext context, List<BoxProperty> properties);
}
