using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class ClippingPlane
    {
        public Vector3 Location;

        public Vector3 Direction;
    }
}
