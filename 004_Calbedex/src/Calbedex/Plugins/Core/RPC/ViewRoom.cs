/*
 * Holds a room's name and unique ID as plain strings, both null until set.
 */
namespace Calbedex.Plugins.Core.RPC
{
	public class ViewRoom
	{
		private string name;
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		private string uniqueID;
		public string UniqueID
		{
			get { return uniqueID; }
			set { uniqueID = value; }
		}
	}
}
