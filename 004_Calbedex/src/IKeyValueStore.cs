using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Collab.Delivery;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IKeyValueStore
{
	/// <summary>
	/// The value travels as object, so a value type is boxed and must be unboxed to its exact type.
	/// An int read back as long throws InvalidCastException.
	/// </summary>
	object GetValue();

	void SetValue(object value);
}
