/*
 * Holds what a delivery form starts with: model name and path, the available disciplines and the
 * user's discipline.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
    public class PluginWeb_DeliveryInitData
    {
        public string ModelName { get; set; }

        public string ModelPath { get; set; }

        /// <summary>
        /// Starts as an empty list rather than null.
        /// </summary>
        public List<string> Disciplines { get; set; } = new List<string>();

        public string UserDiscipline { get; set; }
    }
}
