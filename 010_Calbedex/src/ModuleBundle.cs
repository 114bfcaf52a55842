/*
 * Groups a plugin host, an upload request source and command sets into one value.
 */
using System.Collections.Generic;

public struct ModuleBundle
{
    public IPluginHost Header;
    public UploadRequest Source;
    public List<ModuleCommandSet> Commands;
}
