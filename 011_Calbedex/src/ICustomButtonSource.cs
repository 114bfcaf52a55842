/*
 * Provides a custom web button and applies a list of strings to a given object.
 */
using System.Collections.Generic;

internal interface ICustomButtonSource
{
    Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomButton GetCustomButton();

    void ApplyButtons(bno p0, List<string> p1);
}
