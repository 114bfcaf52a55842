/*
 * Describes one uploaded file fragment: its file and package paths, its geometry selection and
 * bounding volume as strings, its upload time, its sheet, its linked drawing and a main-file flag.
 */
using System;

namespace Calbedex.Plugins.Core.RPC
{
    public class ViewFragment
    {
        public string FileName { get; set; }
        public string ExternalID { get; set; }
        public string GeometrySelection { get; set; }
        public string BoundingVolume { get; set; }
        public DateTime UploadedDate { get; set; }
        public bool IsMainFile { get; set; }
        public string PackagePath { get; set; }
        public string SheetName { get; set; }
        public string DrawingExternalID { get; set; }
    }
}
