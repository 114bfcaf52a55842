/*
 * Plain field bag for a custom button: name, id, icon, placement, and a sort priority that is 100
 * unless set.
 */
using Calbedex.Plugins.Core.Upload.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_CustomButton
    {
        public string Name;
        public string Id;
        public string Icon;
        public Placement Placement;
        public int SortPriority = 100;

        public PluginWeb_CustomButton()
        {

        }

    }
}
