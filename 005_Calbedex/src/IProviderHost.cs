/*
 * Hands out the WebViewOptions host target through the HostTarget alias.
 */
using HostTarget = WebViewOptions;
internal interface IProviderHost
{
    HostTarget GetHost();
}
