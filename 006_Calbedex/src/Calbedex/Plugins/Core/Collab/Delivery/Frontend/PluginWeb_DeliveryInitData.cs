using System.Collections.Generic;


namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
    /// <summary>
    /// Initial sync data which is sent to the UI on opening the Delivery dialog
    /// </summary>
    public class PluginWeb_DeliveryInitData
    {
        string _modelName;
        string _modelPath;
        List<string> _disciplines = new List<string>();
        string _userDiscipline;

        /// <summary> Model name of the current Revit file open in Revit </summary>
        public string ModelName
        {
            get { return _modelName; }
            set { _modelName = value; }
        }

        /// <summary>
        /// Path of the current model, passed to the UI alongside ModelName.
        /// </summary>
        public string ModelPath
        {
            get { return _modelPath; }
            set { _modelPath = value; }
        }

        /// <summary>
        /// List of all disciplines
        /// </summary>
        public List<string> Disciplines
        {
            get { return _disciplines; }
            set { _disciplines = value; }
        }

        /// <summary>
        /// Discipline of currently logged in user
        /// </summary>
        public string UserDiscipline
        {
            get { return _userDiscipline; }
            set { _userDiscipline = value; }
        }

    }
}
