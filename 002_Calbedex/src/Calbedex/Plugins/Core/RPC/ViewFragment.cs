/*
 * Describes one fragment as a set of read-write values: its file and package location, external
 * IDs for the fragment and its drawing, geometry selection and bounding volume as strings, an
 * upload time, a sheet name and a main-file flag. No setter validates or converts anything, so
 * callers supply and own every value, and the strings stay null until assigned.
 */
using System;

namespace Calbedex.Plugins.Core.RPC
{
    public class ViewFragment
    {
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }
        public string ExternalID
        {
            get { return _externalID; }
            set { _externalID = value; }
        }
        public string GeometrySelection
        {
            get { return _geometrySelection; }
            set { _geometrySelection = value; }
        }
        public string BoundingVolume
        {
            get { return _boundingVolume; }
            set { _boundingVolume = value; }
        }
        /// <summary>
        /// The value is stored in the field _created despite the property name. As a non-nullable
        /// DateTime, it reads DateTime.MinValue until assigned.
        /// </summary>
        public DateTime UploadedDate
        {
            get { return _created; }
            set { _created = value; }
        }
        /// <summary>
        /// Reads false until set.
        /// </summary>
        public bool IsMainFile
        {
            get { return _isMainFile; }
            set { _isMainFile = value; }
        }
        public string PackagePath
        {
            get { return _packagePath; }
            set { _packagePath = value; }
        }
        public string SheetName
        {
            get { return _sheetName; }
            set { _sheetName = value; }
        }
        public string DrawingExternalID
        {
            get { return _drawingExternalID; }
            set { _drawingExternalID = value; }
        }
        private string _fileName;
        private string _externalID;
        private string _geometrySelection;
        private string _boundingVolume;
        private DateTime _created;
        private bool _isMainFile;
        private string _packagePath;
        private string _sheetName;
        private string _drawingExternalID;
    }
}
