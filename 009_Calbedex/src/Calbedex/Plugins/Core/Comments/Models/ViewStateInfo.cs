namespace Calbedex.Plugins.Core.Comments.Models;

/// <summary>
/// The viewer's state saved with a view location; the add-in carries it between the page and the
/// model without reading it.
/// </summary>
internal class ViewStateInfo
{
}
