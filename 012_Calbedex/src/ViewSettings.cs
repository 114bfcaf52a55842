/*
 * Named view with title, description, result rows and view options.
 */
using System.Collections.Generic;
internal sealed class ViewSettings
{
    public string Name;
    public string Title;
    public string Description;
    public List<ResultRow> Results;
    public ViewOptions Options;
}
