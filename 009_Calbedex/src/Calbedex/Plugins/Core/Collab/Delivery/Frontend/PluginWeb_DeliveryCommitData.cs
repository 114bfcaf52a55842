/*
 * Mutable carrier implementing IDeliveryInfo, holding a delivery's name, description, type and the
 * disciplines it is shared with. Each property only stores and returns its field without any
 * checks.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Shared.Models;

namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
	internal class PluginWeb_DeliveryCommitData : IDeliveryInfo
	{
		private string _deliveryName;

		private string _deliveryDescription;

		private DeliveryType _deliveryType;

		/// <summary>
		/// No constructor creates this list, so ShareWithDisciplines stays null until something
		/// assigns it.
		/// </summary>
		private List<string> _shareWithDisciplines;

		public string DeliveryName
		{
			get
			{
				return _deliveryName;
			}
			set
			{
				_deliveryName = value;
			}
		}

		public string DeliveryDescription
		{
			get
			{
				return _deliveryDescription;
			}
			set
			{
				_deliveryDescription = value;
			}
		}

		public DeliveryType DeliveryType
		{
			get
			{
				return _deliveryType;
			}
			set
			{
				_deliveryType = value;
			}
		}

		public List<string> ShareWithDisciplines
		{
			get
			{
				return _shareWithDisciplines;
			}
			set
			{
				_shareWithDisciplines = value;
			}
		}
	}
}
