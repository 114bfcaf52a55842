/*
 * Carries a building model's external identifier together with a message box request made of a
 * flag, the text to display and a title.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class BuildingModelSelection
    {
        private string buildingModelExternalIdField;
        private bool showMsgBoxField;
        private string displayMessageField;
        private string titleField;
        public string BuildingModelExternalId
        {
            get
            {
                return this.buildingModelExternalIdField;
            }
            set
            {
                this.buildingModelExternalIdField = value;
            }
        }
        /// <summary>
        /// Defaults to false on a new instance. Nothing here links it to DisplayMessage and Title,
        /// which stay null unless set, even when the flag is true.
        /// </summary>
        public bool ShowMsgBox
        {
            get
            {
                return this.showMsgBoxField;
            }
            set
            {
                this.showMsgBoxField = value;
            }
        }
        public string DisplayMessage
        {
            get
            {
                return this.displayMessageField;
            }
            set
            {
                this.displayMessageField = value;
            }
        }
        public string Title
        {
            get
            {
                return this.titleField;
            }
            set
            {
                this.titleField = value;
            }
        }
    }
}
