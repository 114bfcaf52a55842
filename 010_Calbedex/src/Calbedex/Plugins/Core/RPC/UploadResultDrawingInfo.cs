/*
 * Pairs a string external ID with an integer ID; the integer defaults to 0 until assigned.
 */
namespace Calbedex.Plugins.Core.RPC
{
	public class UploadResultDrawingInfo
	{
		private string externalID;

		private int id;

		public string ExternalID
		{
			get
			{
				return this.externalID;
			}
			set
			{
				this.externalID = value;
			}
		}

		public int ID
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}
	}
}
