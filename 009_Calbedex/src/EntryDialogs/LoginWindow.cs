using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Newtonsoft.Json.Linq;

namespace EntryDialogs
{
    /// <summary>
    /// Shows the platform's login page and reports the result through its static callbacks and
    /// events. The login is kept in the credential store under the calling assembly's path, where
    /// the connection reads it back; Initialize forgets it.
    /// </summary>
    public sealed class LoginWindow : Window
    {
        public static Action<string, Exception> ErrorReported;

        public static Action<string> StatusReported;

        private static event EventHandler<TextEventArgs> LoginCompleted;

        private static event EventHandler<bool> BusyChanged;

        private readonly WebView2 webView;

        private readonly string address;

        private TextEventArgs result;

        public static void AddLoginCompleted(EventHandler<TextEventArgs> handler) => LoginCompleted += handler;

        public static void AddBusyChanged(EventHandler<bool> handler) => BusyChanged += handler;

        private LoginWindow(string title, string address)
        {
            this.address = address;
            Title = title;
            Width = 480;
            Height = 640;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Icon = IconCatalog.GetIcon19();
            webView = new WebView2();
            Content = webView;
            Loaded += OnLoaded;
            Closed += (sender, args) => webView.Dispose();
        }

        private async void OnLoaded(object sender, RoutedEventArgs args)
        {
            try
            {
                string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Calbedex");
                await webView.EnsureCoreWebView2Async(await CoreWebView2Environment.CreateAsync(null, dataFolder));
                webView.CoreWebView2.WebMessageReceived += OnWebMessageReceived;
                webView.CoreWebView2.Navigate(address);
            }
            catch (Exception e)
            {
                ErrorReported?.Invoke(address, e);
                Close();
            }
        }

        /// <summary>
        /// The page posts the signed-in session as one JSON message: its key, the environment's
        /// mode name (label) and the user's text.
        /// </summary>
        private void OnWebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs args)
        {
            try
            {
                JObject message = JObject.Parse(args.TryGetWebMessageAsString());
                result = new TextEventArgs((string)message["key"], (string)message["label"], (string)message["text"]);
                Close();
            }
            catch (Exception e)
            {
                ErrorReported?.Invoke(address, e);
            }
        }

        /// <summary>
        /// Opens the login page of the environment named by CALBEDEX_ENV over the given window and
        /// returns the session it reports, or null when the user closes it or it fails.
        /// </summary>
        public static TextEventArgs ShowLoginDialog(string fileName, Func<string, string> toDisplayText, nint handle, string prefix, Func<string, string> toLabel, Assembly assembly)
        {
            string mode = Environment.GetEnvironmentVariable("CALBEDEX_ENV");
            BusyChanged?.Invoke(null, true);
            try
            {
                string address = new BuildConfiguration(ModeParser.ParseMode(mode)).GetPortalUrl();
                StatusReported?.Invoke(toLabel(toDisplayText(mode)));
                LoginWindow window = new LoginWindow(prefix + fileName + "'", address);
                new WindowInteropHelper(window).Owner = handle;
                window.ShowDialog();
                if (window.result == null)
                {
                    return null;
                }
                NativeCredentials.StoreCredential(assembly.Location, new NetworkCredential(window.result.GetText(), window.result.GetKey()));
                LoginCompleted?.Invoke(window, window.result);
                return window.result;
            }
            catch (Exception e)
            {
                ErrorReported?.Invoke(fileName, e);
                return null;
            }
            finally
            {
                BusyChanged?.Invoke(null, false);
            }
        }

        /// <summary>
        /// Forgets the login kept for the assembly.
        /// </summary>
        public static void Initialize(Assembly assembly)
        {
            try
            {
                NativeCredentials.RemoveCredential(assembly.Location);
            }
            catch (Exception e)
            {
                ErrorReported?.Invoke(assembly.Location, e);
            }
        }
    }
}
