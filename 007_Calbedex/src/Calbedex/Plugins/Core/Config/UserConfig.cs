/*
 * Keeps a single process-wide user settings object and stores it as XML in the cache folder. The
 * static constructor builds it with defaults, overlays the file if one exists and writes it
 * straight back, so the file is rewritten on first use. Properties are read and changed through
 * lambda expressions that name a property, and each change saves the whole file. Failures inside
 * the get, set, load and save steps are logged rather than thrown.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Linq;


namespace Calbedex.Plugins.Core.Config
{
    [Serializable]
    public sealed class UserConfig
    {
        private const string USER_CONFIG_FILENAME = "PluginsUserConfig.xml";

        private static UserConfig _currentConfig;

        public bool FirstTimeOpeningUpload { get; set; } = true;
        public string LastCheckedSimulatorVersion { get; set; } = "0.0.0"; 
        public DateTime LastInstalledSimulatorDate { get; set; }
        public int UploadWindowWidth { get; set; }
        public int UploadWindowHeight { get; set; }
        public bool ShowViewsInUI { get; set; } = true;

        /// <summary>
        /// Private so the only instance is the one InitConfig creates.
        /// </summary>
        private UserConfig() { }

        static UserConfig()
        {
            InitConfig();
        }

        public static void InitConfig()
        {
            string path = GetConfigFilePath();
            
            // LoadConfig fills this instance in place, so values it does not overwrite keep the
            // defaults declared above.
            _currentConfig = new UserConfig();
            if (File.Exists(path))
            {
                LoadConfig(path);
            }

            // Saves even when the file was just loaded or failed to load, rewriting it from the
            // in-memory values.
            SaveConfig();
        }

        /// <summary>
        /// Returns the value held before the new one is written. For example, a width of 800 set to
        /// 1024 returns 800.
        /// </summary>
        public static T GetAndSetProperty<T>(Expression<Func<UserConfig, T>> propertyExpression, T newValue)
        {
            T currentValue = GetProperty(propertyExpression);
            SetProperty(propertyExpression, newValue);
            return currentValue;
        }

        public static void SetProperty<T>(Expression<Func<UserConfig, T>> propertyExpression, T value)
        {
            try
            {
                PropertyInfo info = null;
                if (propertyExpression.Body is MemberExpression member && member.Member is PropertyInfo info1)
                {
                    info = info1;
                }

                else if (propertyExpression.Body is UnaryExpression expression
                         && expression.Operand is MemberExpression memberExpression
                         && memberExpression.Member is PropertyInfo)
                {
                    // Handles lambdas whose result type differs from the property's, which the
                    // compiler wraps in a Convert. An example is a Func<UserConfig, object> over
                    // UploadWindowWidth.
                    info = (PropertyInfo) memberExpression.Member;
                }

                // Any other expression shape, such as a method call, is ignored without saving or
                // logging.
                if (info != null)
                {
                    info.SetValue(_currentConfig, value);
                    SaveConfig();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(String.Format(Strings.FormatStringerrorSettingUserConfigPropertyToS, value, ex.Message), ex);
            }
        }
        
        public static T GetProperty<T>(Expression<Func<UserConfig, T>> propertyExpression)
        {
            try
            {
                // The expression is compiled on every call, and any exception it throws yields
                // default(T).
                return propertyExpression.Compile()
                    .Invoke(_currentConfig);
            }
            catch (Exception ex)
            {
                Logger.LogError(String.Format(Strings.FormatStringerrorGettingUserConfigPropertyReturningS, Strings.UserConfig, default(T)), ex);
                return default;
            }
        }

        public static void SaveConfig()
        {
            string filePath = GetConfigFilePath();

            try
            {
                XElementSerializer serializer = new XElementSerializer();
                XElement node = serializer.WriteElement(_currentConfig, (XElement)null);
                // FileMode.Create truncates an existing file, so the whole object is written each
                // time.
                using (FileStream fileStream = new FileStream(filePath, FileMode.Create)) node.Save(fileStream);
            }
            catch (Exception e)
            {
                Logger.LogError($"{Strings.ErrorSerializingUserConfigToFile} {e.Message}{Strings.TheUserConfigHasNotBeenSavedToFile}", e);
            }
        }

        private static void LoadConfig(string configFilePath)
        {
            try
            {
                XElementSerializer serializer = new XElementSerializer();
                using (FileStream fileStream = new FileStream(configFilePath, FileMode.Open))
                {
                    XDocument document = XDocument.Load(fileStream);
                    serializer.PopulateObject(document.Root, _currentConfig, (IAttachmentExtractor)null);
                }
            }
            catch (Exception e)
            {
                Logger.LogError($"{Strings.ErrorDeserializingUserConfigFromFile} {e.Message}{Strings.TheUserConfigHasNotBeenLoadedFromTheFile}", e);
            }
        }

        private static string GetConfigFilePath()
        {
            return Path.Combine(AppUtilities.GetCacheFolder(), USER_CONFIG_FILENAME);
        }
    }
}
