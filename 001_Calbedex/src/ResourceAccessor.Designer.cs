using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCode]
internal sealed class ResourceAccessor
{
    private static ResourceManager resourceManager;

    private static CultureInfo resourceCulture;

    internal static ResourceManager GetResourceManager()
    {
        if (resourceManager == null)
        {
            resourceManager = new ResourceManager("CyvaNix.Flex.Service.Revit.UI.Resources", typeof(ResourceAccessor).Assembly);
        }

        return resourceManager;
    }

    internal static CultureInfo GetCulture()
    {
        return resourceCulture;
    }

    internal static void SetCulture(CultureInfo culture)
    {
        resourceCulture = culture;
    }
}
