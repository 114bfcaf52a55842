using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Shared.Util;
using TalbeZa.Core.SharedCommands;

internal sealed class SplitHelpers
{
    // Methods
    public static string[] SplitAtMarkers(string text)
    {
        // At most three parts come back, and the last keeps any further '@'. For example,
        // "a@b@c@d" gives "a", "b" and "c@d". Text without '@' returns one element.
        return text.Split(new char[] { '@' }, 3);
    }
}
