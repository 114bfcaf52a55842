/*
 * Carries the inputs for checking one file name: the name, a GUID kept as a string and the long ID
 * of a folder. No checking happens in this class. When unset, FolderID is 0 and both strings are
 * null.
 */
namespace Calbedex.Plugins.Core.RPC {
    using System.ServiceModel;
    
    
    public class ValidateFileNameData {
        
        private string fileNameField;
        
        private string guidField;
        
        private long folderIDField;
        
        public string FileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }
        
        public string GUID {
            get {
                return this.guidField;
            }
            set {
                this.guidField = value;
            }
        }
        
        public long FolderID {
            get {
                return this.folderIDField;
            }
            set {
                this.folderIDField = value;
            }
        }
    }
}
