/*
 * Carries the details for committing a delivery: name, description, delivery type and the
 * disciplines to share it with, exposed through IDeliveryDetails. All four are plain settable
 * fields with no validation.
 */
namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
    using System.Collections.Generic;

    internal class PluginWeb_DeliveryCommitData : IDeliveryDetails
    {
        private string deliveryName;

        private string deliveryDescription;

        private DeliveryType deliveryType;

        /// <summary>
        /// Stays null until assigned, since nothing initialises the list.
        /// </summary>
        private List<string> shareWithDisciplines;

        public string DeliveryName
        {
            get => this.deliveryName;
            set => this.deliveryName = value;
        }

        public string DeliveryDescription
        {
            get => this.deliveryDescription;
            set => this.deliveryDescription = value;
        }

        public DeliveryType DeliveryType
        {
            get => this.deliveryType;
            set => this.deliveryType = value;
        }

        public List<string> ShareWithDisciplines
        {
            get => this.shareWithDisciplines;
            set => this.shareWithDisciplines = value;
        }
    }
}
