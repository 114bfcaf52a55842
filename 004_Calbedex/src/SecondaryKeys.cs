/// <summary>
/// PluginException subtype holding a private key string; ItemSet specialises ItemSetBase for blj.
/// </summary>
internal sealed class SecondaryKeys : PluginException
{
    private static readonly string settingKey = "48820684-754E-4017-9E9D-B4AC478D287D";
}

internal sealed class ItemSet : ItemSetBase<blj>
{
}
