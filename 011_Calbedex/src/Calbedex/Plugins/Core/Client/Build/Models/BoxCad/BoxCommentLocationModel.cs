/*
 * Mutable property bag with no logic of its own: it groups camera vectors, projection values,
 * lists of clipping planes, components and colorings, an optional snapshot and several optional
 * identifiers under one object.
 */
using System;
using System.Collections.Generic;

using Calbedex.Plugins.Core.Client.Shared.Converters;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Client.Shared.Utils.Wpf;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
    internal class BoxCommentLocationModel
    {
        public string Guid { get; set; }
        public PostLocationImage Snapshot { get; set; }
        public string SnapshotCachePath { get; set; }
        public int? Index { get; set; }

        public XYZ ViewPoint { get; set; }
        public XYZ Direction { get; set; }
        public XYZ UpVector { get; set; }

        public double? AspectRatio { get; set; }
        /// <summary>
        /// Unlike AspectRatio and ViewToWorldScale this is not nullable, so an unset value reads as
        /// 0 rather than as absent.
        /// </summary>
        public double FieldOfView { get; set; }
        public double? ViewToWorldScale { get; set; }
        public CameraProjectionType CameraProjectionType { get; set; }
        /// <summary>
        /// None of the lists are initialized here, so each stays null until assigned; callers must
        /// check before enumerating.
        /// </summary>
        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes { get; set; }
        public List<BoxCommentLocationModelComponent> SelectedElements { get; set; }
        public List<BoxCommentLocationModelColoring> ColorMappings { get; set; }
        public List<BoxCommentLocationModelComponent> PeelingElements { get; set; }
        public bool ElementsDefaultHidden { get; set; }
        public string ExcessiveBcfComponentsMessage { get; set; }
        public int? BuildingId { get; set; }
        public int? BuildingBaseId { get; set; }
        public string BranchName { get; set; }
        public ViewLocationState LocationState { get; set; }
    }
}
