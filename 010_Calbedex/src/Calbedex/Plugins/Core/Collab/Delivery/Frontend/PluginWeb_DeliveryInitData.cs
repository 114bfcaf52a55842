/*
 * Holds the data used to start the delivery web view: the model name and path, the list of
 * disciplines and the user's discipline.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
    public class PluginWeb_DeliveryInitData
    {
        /// <summary>
        /// Starts as an empty list, so Disciplines is never null unless a caller assigns null.
        /// </summary>
        private List<string> _disciplines = new List<string>();

        public PluginWeb_DeliveryInitData()
        {
        }

        public string ModelName { get; set; }
        public string ModelPath { get; set; }
        public List<string> Disciplines { get => _disciplines; set => _disciplines = value; }

        public string UserDiscipline { get; set; }
    }
}
