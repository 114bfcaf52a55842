/*
 * Exposes the basepoint service as an RPC command group: Initialize lists basepoints, the Get
 * methods return the selected and the last uploaded basepoint, and Commit selects one. CanCommit
 * is the gate: it checks the candidate and asks the user before one basepoint replaces another.
 */
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;
using static ApplicationStringValues;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
   [CommandGroup]
   internal class BasepointSelectorCommands : RpcCommandGroup, ICommandService<PluginWeb_Basepoint, List<PluginWeb_Basepoint>>
   {
      readonly IBasepointService _instance;

      internal BasepointSelectorCommands(IBasepointService instance)
      {
         _instance = instance;
      }

      public override string CommandsNamespace => "BasepointSelectorCommands";

      public void Commit(PluginWeb_Basepoint obj)
      {
         _instance.SelectBasepoint(obj);
      }

      public bool CanCommit(PluginWeb_Basepoint obj)
      {
         // A null object or an empty Id is refused before the service is consulted.
         if (obj == null || string.IsNullOrEmpty(obj.Id))
         {
            return false;
         }

         if (!_instance.IsBasepointInFiles(obj))
         {
            return false;
         }

         var selected = _instance.GetSelectedBasepoint();
         if (selected != null)
         {
            // Only a different Id prompts; committing the current basepoint again, or committing
            // with nothing selected, skips the dialog.
            if (obj.Id != selected.Id)
            {
               var result = MessageBoxHelper.Show(string.Empty, YOU_HAVE_AN_EXISTING_UNUPLOADED_BASEPOINT_SYMBOLS.Translate(), ARE_YOU_SURE_YOU_WANT_TO_CONTINUE_SYMBOLS.Translate(), OK_SYMBOLS.TranslateButton(), CANCEL_SYMBOLS.TranslateButton());
               // A dismissed dialog (null) counts the same as Cancel, the second button, and only
               // the first button lets the commit go ahead.
               if (result is null or MessageBoxResult.Button2)
               {
                  return false;
               }
            }
         }

         return true;
      }

      public List<PluginWeb_Basepoint> Initialize()
      {
         return _instance.GetBasepoints();
      }

      public PluginWeb_Basepoint GetCurrentBasepoint()
      {
         return _instance.GetSelectedBasepoint();
      }

      public PluginWeb_Basepoint GetLastUploadedBasepoint()
      {
         return _instance.GetLastUploadedBasepoint();
      }
   }
}
