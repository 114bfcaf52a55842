/*
 * Loads a compiled XAML resource from the executing assembly into an existing element. Reflection
 * calls non-public WPF members to get the resource stream, build the pack base URI and parse the
 * BAML onto the element.
 */
using System;
using System.IO.Packaging;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Navigation;

[ComVisible(false)]
public static class XamlLoader
{
    public static void LoadXamlInto(this FrameworkElement elem, string documentName)
    {
        // For example, with assembly "App" and name "MainView", the path is
        // "/App;component/Resources/mainview.xaml".
        var name = documentName.ToLowerInvariant();
        var assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
        var resourcePath = $"/{assemblyName};component/Resources/{name}.xaml";

        try
        {
            var uri = new Uri(resourcePath, UriKind.Relative);

            // Use reflection to get the package part that holds the compiled xaml
            var resourcePart = (PackagePart)typeof(Application).GetMethod(StringResolver.Resolve(539616150), BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { uri });
            var resourceStream = resourcePart.GetStream();

            var documentUri = new Uri((Uri)typeof(BaseUriHelper).GetProperty("PackAppBaseUri", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null, null), uri);
            var parserContext = new ParserContext { BaseUri = documentUri };

            // The element is passed as the root object to fill. If LoadBaml is not found, the
            // null-conditional Invoke loads nothing and raises no error.
            typeof(XamlReader).GetMethod("LoadBaml", BindingFlags.NonPublic | BindingFlags.Static)
                ?.Invoke(null, new object[] { resourceStream, parserContext, elem, true });
        }
        catch (Exception e)
        {
            // Exceptions are logged and then rethrown with their original stack.
            Logger.LogError("Unable to merge xaml from document due to exception", e);
            throw;
        }
    }
}
