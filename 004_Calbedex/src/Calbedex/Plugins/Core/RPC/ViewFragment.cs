/*
 * Describes one uploaded file piece of a view: its file, package path, sheet, drawing and geometry
 * strings, its upload time and whether it is the main file. Every property stores exactly what it
 * is given.
 */
using System;

namespace Calbedex.Plugins.Core.RPC
{
	public class ViewFragment
	{	
		private string fileName;
		public string FileName
        {
			get { return fileName; }
			set { fileName = value; }
		}

		private string externalID;
        public string ExternalID
		{
			get { return externalID; }
			set { externalID = value; }
		}

		private string geometrySelection;
		public string GeometrySelection
		{
			// ToString on a string returns the same text, so the value passes through unchanged
			// and null stays null; BoundingVolume does the same.
			get { return geometrySelection?.ToString(); }
			set { geometrySelection = value; }
		}

		private string boundingVolume;
		public string BoundingVolume {
			get { return boundingVolume?.ToString(); }
			set { boundingVolume = value; }
		}

		/// <summary>
		/// Not nullable, so a fragment whose date was never set reports DateTime.MinValue.
		/// </summary>
		private DateTime uploadedDate;
		public DateTime UploadedDate
		{
			get { return uploadedDate; }
			set { uploadedDate = value; }
		}

		private bool isMainFile;
		public bool IsMainFile
		{
			get { return isMainFile; }
			set { isMainFile = value; }
		}

		private string packagePath;
		public string PackagePath
		{
			get { return packagePath; }
			set { packagePath = value; }
		}

		private string sheetName;
		public string SheetName
		{
			get { return sheetName; }
			set { sheetName = value; }
		}

		private string drawingExternalID;
        public string DrawingExternalID
		{
			get { return drawingExternalID; }
			set { drawingExternalID = value; }
		}
	}
}
