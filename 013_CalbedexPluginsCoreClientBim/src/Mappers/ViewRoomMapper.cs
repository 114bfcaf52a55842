/*
 * Converts rooms in both directions between the CADClient wire type and the internal ViewRoom
 * model. Each direction copies Name and the unique id and passes null through as null.
 */
namespace Calbedex.Plugins.Core.Client.Bim.Mappers
{
	#region using

	using GeneratedClients;

	using Models;

	#endregion

	internal static class ViewRoomMapper
	{
        public static ViewRoom MapToInternal(this GeneratedClients.CADClient.ViewRoom viewRoom)
        {
            if (viewRoom == null)
            {
                return null;
            }

            return new ViewRoom
            {
                Name = viewRoom.Name,
                UniqueId = viewRoom.UniqueID
            };
        }

		/// <summary>
		/// Inverse of MapToInternal, so a round trip keeps both copied fields unchanged.
		/// </summary>
		public static GeneratedClients.CADClient.ViewRoom MapToBimEntry(this ViewRoom viewRoom)
		{
			if (viewRoom == null)
			{
				return null;
			}

			return new GeneratedClients.CADClient.ViewRoom
			{
				Name = viewRoom.Name,
				UniqueID = viewRoom.UniqueId
            };
		}
	}
}
