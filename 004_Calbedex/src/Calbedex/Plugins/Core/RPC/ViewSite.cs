/*
 * Describes a site with its ID, name, application types, admin rights ID and optional proxy URL,
 * all as plain stored properties.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
	public class ViewSite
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

		/// <summary>
		/// Null until assigned; the getter returns the stored list itself, so changes made to that
		/// list change this site.
		/// </summary>
		private List<ViewSiteApplicationTypeEnum> applications;
		public List<ViewSiteApplicationTypeEnum> Applications
		{
			get { return applications; }
			set { applications = value; }
		}

		private int adminSiteRightsId;
		public int AdminSiteRightsID
		{
			get { return adminSiteRightsId; }
			set { adminSiteRightsId = value; }
		}

		private string proxyUrl;
		[DataMember(IsRequired=false)]
		public string ProxyUrl
		{
			get { return proxyUrl; }
			set { proxyUrl = value; }
		}
	}
}
