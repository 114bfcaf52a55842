/*
 * Describes one uploaded file fragment: file name, external ID, geometry selection and bounding
 * volume strings, upload time, a main-file flag, package path, sheet name and the external ID of a
 * drawing. ViewBuildingModel holds one of these as MainUpload, but nothing here keeps that
 * property and IsMainFile in step. The geometry selection and bounding volume are kept as opaque
 * strings and are not parsed in this type.
 */
using System;

namespace Calbedex.Plugins.Core.RPC
{
    public class ViewFragment
    {
        private string fileNameField;
        private string externalIDField;
        private string geometrySelectionField;
        private string boundingVolumeField;
        /// <summary>
        /// Not nullable, so an unset time reads as DateTime.MinValue rather than null, unlike
        /// ViewBuildingModel.UploadedDate.
        /// </summary>
        private System.DateTime uploadedDateField;
        /// <summary>
        /// False until it is set.
        /// </summary>
        private bool isMainFileField;
        private string packagePathField;
        private string sheetNameField;
        /// <summary>
        /// Holds a drawing's external ID only as a string; nothing here resolves it to a drawing
        /// object.
        /// </summary>
        private string drawingExternalIDField;

        public string FileName
        {
            get
            {
                return this.fileNameField;
            }
            set
            {
                this.fileNameField = value;
            }
        }

        public string ExternalID
        {
            get
            {
                return this.externalIDField;
            }
            set
            {
                this.externalIDField = value;
            }
        }

        public string GeometrySelection
        {
            get
            {
                return this.geometrySelectionField;
            }
            set
            {
                this.geometrySelectionField = value;
            }
        }

        public string BoundingVolume
        {
            get
            {
                return this.boundingVolumeField;
            }
            set
            {
                this.boundingVolumeField = value;
            }
        }

        public System.DateTime UploadedDate
        {
            get
            {
                return this.uploadedDateField;
            }
            set
            {
                this.uploadedDateField = value;
            }
        }

        public bool IsMainFile
        {
            get
            {
                return this.isMainFileField;
            }
            set
            {
                this.isMainFileField = value;
            }
        }

        public string PackagePath
        {
            get
            {
                return this.packagePathField;
            }
            set
            {
                this.packagePathField = value;
            }
        }

        public string SheetName
        {
            get
            {
                return this.sheetNameField;
            }
            set
            {
                this.sheetNameField = value;
            }
        }

        public string DrawingExternalID
        {
            get
            {
                return this.drawingExternalIDField;
            }
            set
            {
                this.drawingExternalIDField = value;
            }
        }
    }
}
