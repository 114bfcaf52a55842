/*
 * Pairs a numeric ID with a name; when unset, ID reads 0 and Name reads null.
 */
namespace Calbedex.Plugins.Core.RPC
{
	public class ViewCaptureGroup
	{	
		private int id;
        
		public int ID
		{
			get { return id; }
			set { id = value; }
		}
		

		private string name;
        public string Name
		{
			get { return name; }
			set { name = value; }
		}
	}
}
