/// <summary>
/// Declares only one private static string holding a prefilled messaging link.
/// </summary>
internal sealed class ConfigKeys : ResourceBase
{
private static readonly string contactUrl = "https://api.whatsapp.com/send?phone=+10000000000&text=Merhaba! models.example modellerimi kullanmak istiyorum.";
}
