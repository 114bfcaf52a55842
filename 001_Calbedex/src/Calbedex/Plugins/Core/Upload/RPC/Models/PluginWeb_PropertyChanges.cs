/*
 * Groups a list of key/value change records under one guid string. Both start as null until set,
 * and the class does no validation.
 */
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
#pragma warning disable 1591
    class PluginWeb_PropertyChanges
    {
		

		private List<KeyValueRPC_IDObject> _Changes;
		private string _Guid;
		public string Guid
		{
			get
			{
				return this._Guid;
			}
			set
			{
				this._Guid = value;
			}
		}

		public List<KeyValueRPC_IDObject> Changes
		{
			get
			{
				return this._Changes;
			}
			set
			{
				this._Changes = value;
			}
		}
	}
#pragma warning restore 1591
}
