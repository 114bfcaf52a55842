using System;
using System.Collections.Generic;
using System.Threading.Tasks;

internal interface IFolderLinkProvider
{
    ModelInfo GetPrimaryTarget();

    ModelInfo GetSecondaryTarget();

    ModelInfo GetReferenceTarget();

    ModelInfo GetFallbackTarget();
}
