/*
 * Sorts a caller by its installation ID into three cases and writes the outcome through ref
 * parameters, so every path assigns all three outputs.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Newtonsoft.Json;

internal sealed partial class KeyValueResolver
    : IPropertyChangeApplier
{
    private void fog(KeyValueRPC_IDObject deviceId, KeyValueRPC_IDString installationId, ref string s_machine_guid, ref bool is_cs_calbedex_client, ref string s_cs_calbedex_client_machine_guid)
    {
        // A null installation ID clears all outputs, whatever the device ID holds.
        if (installationId == null)
        {
            s_machine_guid = null;
            is_cs_calbedex_client = false;
            s_cs_calbedex_client_machine_guid = null;
            return;
        }

        // check if calbedex sync
        is_cs_calbedex_client = installationId.Value.Equals("Calbedex.Plugin.ServerSync", StringComparison.InvariantCulture);
        if (is_cs_calbedex_client)
        {
            s_machine_guid = null;
            // device id = guid
            s_cs_calbedex_client_machine_guid = (string)deviceId?.Value;
            return;
        }

        s_machine_guid = installationId.Value;
        s_cs_calbedex_client_machine_guid = null;
    }
}
