/*
 * Carries a room's name and unique ID as two freely settable strings; both stay null until a
 * caller assigns them.
 */
using System.Xml.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class ViewRoom
    {
        private string Name_ = null;
        private string UniqueID_ = null;
        
        public string Name
        {
            get => Name_;
            set => this.Name_ = value;
        }

        public string UniqueID
        {
            get => UniqueID_;
            set => this.UniqueID_ = value;
        }
    }
}
