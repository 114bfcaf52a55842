/*
 * Carries a caller's message to ConstantsBase together with the fixed FaultyOrNoTextureMesh export
 * error code.
 */
using System.Runtime.Serialization.Json;

internal sealed class DefaultConfig : ConstantsBase
{
    public DefaultConfig(string message) : base(message, ExportErrorCode.FaultyOrNoTextureMesh)
    {
    }

    private static readonly string configValue = StringTable.kjf(1874135215);
}
