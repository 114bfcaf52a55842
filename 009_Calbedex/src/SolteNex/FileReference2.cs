/*
 * Abstract base that writes a file path as an XML element in three shapes. A subclass supplies the
 * element name for ToXml through GetXmlName, while the legacy and attribute forms take their names
 * from virtual getters. ToXml decides whether Path holds the real path or a fixed StringTable
 * value, based on the project kind, the configured PDF/RVT state, UseFileNameOnly and the file
 * extension. Whenever UseFileNameOnly is set, the bare file name goes into a separate Filename
 * attribute.
 */
using System.IO;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Config;

namespace SolteNex
{
    public abstract class FileReference2
    {
        public string FilePath;

        public bool UseFileNameOnly;

        private readonly string pathElementName;

        private readonly string fileElementName;

        #region 抽象方法

        public abstract string GetXmlName();

        #endregion

        protected FileReference2(string path)
        {
            FilePath = path;
        }

        public virtual string GetPathElementName()
        {
            return this.pathElementName;
        }

        public virtual string GetFileElementName()
        {
            return this.fileElementName;
        }

        public virtual XElement ToXml(Vector32 options)
        {
            XElement xelement = new XElement(this.GetXmlName());
            // The flag holds only for facility projects when this object's exact runtime type is
            // ElementPlacement; those objects skip the RVT branch.
            bool flag = StoreProvider.IsFacilityProject() && GetType() != typeof(ProjectedCurve) && GetType() == typeof(ElementPlacement);
            PurePdfState purePdfState = (PurePdfState)ConfigCache.GetInt(PluginConfigKey.PurePdfState);
            if ((purePdfState == PurePdfState.BothPdfAndRvt || purePdfState == PurePdfState.OnlyRvt) && !flag)
            {
                // In the RVT branch a path ending in ".nwd" also gets the fixed value. The
                // comparison is case-sensitive, so ".NWD" keeps the real path.
                bool flag2 = this.UseFileNameOnly || Path.GetExtension(this.FilePath) == ".nwd";
                xelement.SetAttributeValue("Path", flag2 ? StringTable.kjf(1874089249) : this.FilePath);
            }
            else
            {
                xelement.SetAttributeValue("Path", this.UseFileNameOnly ? StringTable.kjf(1874089249) : this.FilePath);
            }
            // A .nwd path by itself replaces Path without adding Filename; only UseFileNameOnly
            // writes the name.
            if (this.UseFileNameOnly)
            {
                xelement.SetAttributeValue("Filename", Path.GetFileName(this.FilePath));
            }
            return xelement;
        }

        public virtual XElement ToLegacyXml(Vector32 options)
        {
            XElement xelement = new XElement(this.GetFileElementName());
            xelement.SetAttributeValue("Path", this.UseFileNameOnly ? StringTable.kjf(1874089249) : this.FilePath);
            // The legacy form never writes Filename when the element is named "BuildingModel",
            // even if UseFileNameOnly is set.
            if (this.UseFileNameOnly && this.GetFileElementName() != "BuildingModel")
            {
                xelement.SetAttributeValue("Filename", Path.GetFileName(this.FilePath));
            }
            return xelement;
        }

        public virtual XElement ToXmlWithAttribute(string typeName)
        {
            // Here the Path attribute receives typeName rather than the file path, and only the
            // file name is kept.
            XElement xelement2 = new XElement(this.GetPathElementName());
            xelement2.SetAttributeValue("FileName", Path.GetFileName(this.FilePath));
            xelement2.SetAttributeValue("Path", typeName);
            return xelement2;
        }
    }
}
