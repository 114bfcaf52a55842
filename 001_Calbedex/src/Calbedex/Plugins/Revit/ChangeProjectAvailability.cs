#region Namespaces
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
#endregion

namespace Calbedex.Plugins.Revit
{
	/// <summary>
  /// This class allows you to register a method that can be used to
  /// determine if the button to initiate the command should be visible.
  /// </summary>
	public class ChangeProjectAvailability : IExternalCommandAvailability
	{
		public const string CHANGEPROJECT_AVAILABILITY_NAME = "Calbedex.Plugins.Revit.ChangeProjectAvailability";

		/// <summary>
		/// Project switching is available only once the current store state yields a shard id.
		/// </summary>
		public bool IsCommandAvailable( UIApplication a, CategorySet b )
		{
		  return StoreGateway.GetCurrentState().GenerateShardId() != null;
		}
	}
}
