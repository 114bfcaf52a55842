/*
 * Turns a UserGroupModel into a string Id and a Name for the frontend. Both are copied when the
 * object is constructed, so later changes to the model do not show here.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Calbedex.Plugins.Core.Collab.SharedModels.Download.Frontend;
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Frontend
{
	public class PluginWeb_UserGroupInfo
	{
		public PluginWeb_UserGroupInfo(UserGroupModel userGroupInfo)
		{
			// userGroupInfo must be non-null, because its members are read directly.
			this.Id = userGroupInfo.Id.ToString();
			this.Name = userGroupInfo.Name;
		}

		public string Id
		{
			get
			{
				return this._id;
			}
			set
			{
				this._id = value;
			}
		}

		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				this._name = value;
			}
		}

		private string _id;

		private string _name;
	}
}
