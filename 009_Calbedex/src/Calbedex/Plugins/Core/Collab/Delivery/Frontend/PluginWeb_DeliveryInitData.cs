/*
 * Data for the delivery view, holding the model's name and path, the available disciplines and the
 * user's discipline; plain properties without checks.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Shared.Models;

namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
	public class PluginWeb_DeliveryInitData
	{
		private string _modelName;

		private string _modelPath;

		private List<string> _disciplines;

		private string _userDiscipline;

		public string ModelName
		{
			get
			{
				return _modelName;
			}
			set
			{
				_modelName = value;
			}
		}

		public string ModelPath
		{
			get
			{
				return _modelPath;
			}
			set
			{
				_modelPath = value;
			}
		}

		public List<string> Disciplines
		{
			get
			{
				return _disciplines;
			}
			set
			{
				_disciplines = value;
			}
		}

		public string UserDiscipline
		{
			get
			{
				return _userDiscipline;
			}
			set
			{
				_userDiscipline = value;
			}
		}

		/// <summary>
		/// Disciplines starts as an empty list, so it is not null unless a caller later assigns
		/// null.
		/// </summary>
		public PluginWeb_DeliveryInitData()
		{
			_disciplines = new List<string>();
		}
	}
}
