/*
 * Supplies the descriptor for a custom button and handles clicks on it. A click builds a
 * CommandDefinition from the context and the list of strings, runs it through the context's iex()
 * service, and registers the returned session with that same service. IsFeatureEnabled is a
 * separate static check keyed on two ids read from the context.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

sealed class CustomButtonPlugin : ICustomButtonProvider {
    #region em_event

    public void OnButtonClicked(global::AppContext A_1, List<string> A_2)
    {
        CommandBuilder builder = new CommandBuilder(A_1, A_2);
        CommandDefinition command = builder.__na56ee42f9866fafaeb8d045b();
        IPluginSession session = A_1.iex().RunCommands<CommandDefinition>(command);
        // Registration needs the session that RunCommands returns, so it has to come after the
        // run.
        A_1.iex().RegisterContext(session);
    }

    #endregion

    #region meths_public
    public
        PluginWeb_CustomButton GetCustomButton()
        {
            PluginWeb_CustomButton plugin = new PluginWeb_CustomButton();
            plugin.Id = StringResolver.ResolveString(-1736893779);
            plugin.Icon = StringResolver.ResolveString(-1736893768);
            plugin.Name = Localizer.fqo(StringResolver.ResolveString(-1736893811));
            plugin.Placement = ButtonPlacement.ActionMenuBarTop;
            plugin.SortPriority = 1;
            return plugin;
        }

    public static bool IsFeatureEnabled(global::AppContext context)
    {
        // Both ids come from the same nested object; the second is passed wrapped in a non-null
        // int?.
        int primaryId = context.bwu().tdz.tkb;
        int secondaryId = context.bwu().tdz.tkc;
        return context.ifl().dts().__n68598ab2cc2916bdc102285f(primaryId, new int?(secondaryId)).fjl();
    }
    #endregion
}
