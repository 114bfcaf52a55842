using System;
using System.Collections.Generic;
using System.Threading.Tasks;

internal interface IBoundsProvider
{
    ModelInfo GetViewBounds();

    ModelInfo GetSheetBounds();

    ModelInfo GetModelBounds();
}
