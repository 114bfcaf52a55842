/*
 * Holds two optional values about a user's latest project: its aix ID and the DateTime of the last
 * logged project open. Both are null until set, and the properties only store and return their
 * fields without keeping the two values in step.
 */
namespace Calbedex.Plugins.Core.RPC {
    using System;
    using System.ServiceModel;
    
    
    public class PluginUserData {
        
        private System.Nullable<aix> latestProjectIDField;
        
        private System.Nullable<System.DateTime> lastLogProjectOpenField;
        
        public System.Nullable<aix> LatestProjectID {
            get {
                return this.latestProjectIDField;
            }
            set {
                this.latestProjectIDField = value;
            }
        }
        
        public System.Nullable<System.DateTime> LastLogProjectOpen {
            get {
                return this.lastLogProjectOpenField;
            }
            set {
                this.lastLogProjectOpenField = value;
            }
        }
    }
}
