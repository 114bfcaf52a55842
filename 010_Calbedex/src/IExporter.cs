using System;
using System.Collections.Generic;
using System.Threading.Tasks;

internal interface IExporter
{
    ModelInfo GetExportInfo();
}
