/*
 * Extension method that loads a XAML component from the executing assembly's resources into an
 * existing FrameworkElement. It builds a relative resource path from looked-up string parts, the
 * assembly name and the lower-cased component name, then opens that part's stream through a
 * non-public static Application method. It combines a non-public BaseUriHelper base URI with the
 * path for the parser context and hands the stream, the context and the target element to a
 * non-public XamlReader method. Any failure is logged and rethrown.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Navigation;

[ComVisible(false)]
public static class XamlLoader
{
	public static void LoadComponent(this FrameworkElement where, string component)
	{
		// The name is lower-cased with the invariant culture, so the built resource path is always
		// lower case.
		string lowerInvariant = component.ToLowerInvariant();
		AssemblyName name = Assembly.GetExecutingAssembly().GetName();
		string text = ResourceStringLoader.LookupString(1372536304) + name.Name + ResourceStringLoader.LookupString(1372568661) + lowerInvariant + ResourceStringLoader.LookupString(1372568651);
		try
		{
			Uri uri = new Uri(text, UriKind.Relative);
			Stream obj = ((PackagePart)typeof(Application).GetMethod(ResourceStringLoader.LookupString(1372568631), BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[1] { uri })).GetStream();
			Uri baseUri = new Uri((Uri)typeof(BaseUriHelper).GetProperty(ResourceStringLoader.LookupString(1372568592), BindingFlags.Static | BindingFlags.NonPublic).GetValue(null, null), uri);
			ParserContext parserContext = new ParserContext
			{
				BaseUri = baseUri
			};
			// Because of the null-conditional call, a reader method that is not found makes this
			// return without loading anything.
			typeof(XamlReader).GetMethod(ResourceStringLoader.LookupString(1372568587), BindingFlags.Static | BindingFlags.NonPublic)?.Invoke(null, new object[4] { obj, parserContext, where, true });
		}
		catch (Exception ex)
		{
			Logger.LogError(ResourceStringLoader.LookupString(1372569588), ex);
			throw;
		}
	}
}
