/*
 * Carries the model name, model path, available disciplines (an empty list by default) and the
 * user's own discipline for the delivery page.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
    public class PluginWeb_DeliveryInitData
    {
        public string? ModelName { get; set; }
        public string? ModelPath { get; set; }
        public List<string>? Disciplines { get; set; } = new List<string>();
        public string? UserDiscipline { get; set; }
    }
}
