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

/// <summary>
/// IEquatable does not change GetHashCode. An implementer that defines equality must give equal
/// identifiers equal hash codes, or dictionaries and hash sets will miss them.
/// </summary>
internal interface IIdentifier : IEquatable<IIdentifier>
{
	string GetName();

	IReadOnlyList<string> GetParts();

	IIdentifier GetParent();

	IIdentifier GetRoot();

	bool IsEmpty();
}
