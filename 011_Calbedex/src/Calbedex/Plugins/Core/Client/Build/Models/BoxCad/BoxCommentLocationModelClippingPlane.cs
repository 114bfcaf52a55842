/*
 * Pairs a location point with a direction vector, both XYZ values, in one mutable object without
 * behavior.
 */
using Calbedex.Plugins.Core.Client.Shared.Converters;
using Calbedex.Plugins.Core.Client.Shared.Utils.Wpf;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
    internal class BoxCommentLocationModelClippingPlane
    {
        public XYZ Location { get; set; }
        public XYZ Direction { get; set; }
    }
}
