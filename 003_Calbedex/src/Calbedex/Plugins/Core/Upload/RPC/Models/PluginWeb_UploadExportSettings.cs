using Calbedex.Plugins.Core.Config;
using System;
using System.Linq.Expressions;
#if CORE2020 && !CALBEDEX_INSTALLER || CORE2021 || CORE2022
using Microsoft.VisualBasic.CompilerServices;
#endif

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_UploadExportSettings
    {
        public string LogMessage { get; set; }

        public bool DisplayViews { get; set; }


        public void HandleSettings()
        {
            ParameterExpression parameterExpression = Expression.Parameter(typeof(UserConfig), StringTable.Get(1859465936));
            UserConfig.SetProperty<bool>(Expression.Lambda<Func<UserConfig, bool>>(Expression.Property(parameterExpression, typeof(UserConfig).GetMethod("get_ShowViewsInUI", new Type[0])), new ParameterExpression[1]
            {
                parameterExpression
            }), DisplayViews);
        }
    }
}
