/*
 * Bundles an image upload: raw bytes, a type value, a file name, key-value metadata and an
 * optional BinaryStoreGuid string. Each property only stores and returns its field, so nothing
 * here checks that FileName fits Data or that the GUID text is well formed.
 */
namespace Calbedex.Plugins.Core.RPC {
    using System;
    using System.ServiceModel;
    using System.Collections.Generic;
    
    
    public class PostLocationImage {
        
        private System.Collections.Generic.List<KeyValueShared> metadataField;
        
        /// <summary>
        /// The byte array is stored and returned by reference, so changing its contents after
        /// assignment changes what this object carries. It is null until set.
        /// </summary>
        private byte[] dataField;
        
        private LocationImageTypeEnum typeField;
        
        private string fileNameField;

        private string binaryStoreGuidField;

        public System.Collections.Generic.List<KeyValueShared> Metadata {
            get {
                return this.metadataField;
            }
            set {
                this.metadataField = value;
            }
        }
        
        public byte[] Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        public LocationImageTypeEnum Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public string FileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }

        /// <summary>
        /// Marked optional with IsRequired=false. It is a plain string rather than a Guid, so any
        /// text is accepted.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
        public string BinaryStoreGuid {
            get {
                return this.binaryStoreGuidField;
            }
            set {
                this.binaryStoreGuidField = value;
            }
        }
    }
}
