using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Comments.Models;

internal interface IValueSourceProvider
{
    WebViewOptions GetValueSource();
}
