/*
 * Converts ViewSite between the internal model and two generated types: MapToInternal reads from
 * either one, MapToBimEntry writes the CADClient type and MapToCommitFlow writes the
 * CadPluginsClient type. Each copies Id, Name, AdminSiteRightsId and ProxyUrl directly. The
 * Applications list is mapped element by element through ViewSiteApplicationTypeMapper, so an
 * application type with no mapping throws UnknownEnumMappingException from inside the conversion.
 */
namespace Calbedex.Plugins.Core.Client.Bim.Mappers
{
	#region using

	using GeneratedClients;

	using Models;

	#endregion

	internal static class ViewSiteMapper
	{
		public static ViewSite MapToInternal(this GeneratedClients.CadPluginsClient.ViewSite viewSite)
		{
			if (viewSite == null)
			{
				return null;
			}

			return new ViewSite
					{
						Id = viewSite.ID,
						Name = viewSite.Name,
						Applications = viewSite.Applications?.ConvertAll(ViewSiteApplicationTypeMapper.MapToInternal),
						AdminSiteRightsId = viewSite.AdminSiteRightsID,
						ProxyUrl = viewSite.ProxyUrl
					};
		}

        public static ViewSite MapToInternal(this GeneratedClients.CADClient.ViewSite viewSite)
        {
            if (viewSite == null)
            {
                return null;
            }

            return new ViewSite
            {
                Id = viewSite.ID,
                Name = viewSite.Name,
                Applications = viewSite.Applications?.ConvertAll(ViewSiteApplicationTypeMapper.MapToInternal),
                AdminSiteRightsId = viewSite.AdminSiteRightsID,
                ProxyUrl = viewSite.ProxyUrl
            };
        }

		public static GeneratedClients.CADClient.ViewSite MapToBimEntry(this ViewSite viewSite)
		{
			if (viewSite == null)
			{
				return null;
			}

			return new GeneratedClients.CADClient.ViewSite
			{
				ID = viewSite.Id,
				Name = viewSite.Name,
				Applications = viewSite.Applications?.ConvertAll(ViewSiteApplicationTypeMapper.MapToBimEntry),
				AdminSiteRightsID = viewSite.AdminSiteRightsId,
				ProxyUrl = viewSite.ProxyUrl
            };
		}

		public static GeneratedClients.CadPluginsClient.ViewSite MapToCommitFlow(this ViewSite viewSite)
		{
			if (viewSite == null)
			{
				return null;
			}

			return new GeneratedClients.CadPluginsClient.ViewSite
					{
						ID = viewSite.Id,
						Name = viewSite.Name,
						Applications = viewSite.Applications?.ConvertAll(ViewSiteApplicationTypeMapper.MapToCommitFlow),
						AdminSiteRightsID = viewSite.AdminSiteRightsId,
						ProxyUrl = viewSite.ProxyUrl
					};
		}
	}
}
