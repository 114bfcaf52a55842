/*
 * Scan configuration: an enable flag, component tasks, view settings and a path.
 */
using System.Collections.Generic;
internal sealed class ScanSettings
{
    public bool IsEnabled;
    public List<ComponentSettings> Tasks;
    public List<ViewSettings> Views;
    public string Path;
}
