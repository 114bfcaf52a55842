using System;
using System.IO.Packaging;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Navigation;

public static class XamlLoader
{
    /// <summary>
    /// Loads a compiled window layout from this assembly's resources into an existing element
    /// through non-public WPF members found by reflection.
    /// </summary>
    public static void LoadEmbeddedXaml(this FrameworkElement frameworkElement, string xamlFileName)
    {
        // The resource path is built in lower case, so callers may pass the file name in any case.
        var fileName = xamlFileName.ToLowerInvariant();
        var assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
        var path = StringTable.kjf(1874119644) + assemblyName + StringTable.kjf(1874086470) + fileName + StringTable.kjf(1874086516);

        try
        {
            var uri = new Uri(path, UriKind.Relative);

            // If a reflected member is missing, the null-conditional calls pass null along instead
            // of throwing here.
            var stream = ((PackagePart)typeof(Application)
                .GetMethod(StringTable.kjf(1874086504), BindingFlags.Static | BindingFlags.NonPublic)?.Invoke(null,
                    [uri]))?.GetStream();

            var baseUri = new Uri(
                (Uri)typeof(BaseUriHelper).GetProperty(StringTable.kjf(1874086409), BindingFlags.Static | BindingFlags.NonPublic)
                    ?.GetValue(null, null), uri);

            var parserContext = new ParserContext()
            {
                BaseUri = baseUri
            };

            // The loaded layout is applied to the given element itself rather than creating a new
            // object.
            typeof(XamlReader)
                .GetMethod(StringTable.kjf(1874086452), BindingFlags.Static | BindingFlags.NonPublic)?.Invoke(null,
                [
                    stream,
                    parserContext,
                    frameworkElement,
                    true
                ]);
        }
        catch (Exception ex)
        {
            FileLogger.Error(StringTable.kjf(1874086437), ex);

            // Errors are logged and then rethrown, so callers still see the failure.
            throw;
        }
    }
}
