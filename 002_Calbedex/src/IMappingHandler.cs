/*
 * Contract for handling box properties using upload callbacks and a context.
 */
using System.Collections.Generic;

internal interface IMappingHandler
{
    void HandleMapping(IUploadCallbacks callbacks, AppContext context, List<BoxProperty> properties);
}
