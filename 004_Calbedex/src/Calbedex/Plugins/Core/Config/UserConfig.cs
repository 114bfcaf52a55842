/*
 * Keeps per-user plugin settings in one shared static instance that is stored as XML in the
 * app-data cache folder. The static constructor runs InitConfig before first use, which starts
 * from the property defaults, applies any saved file and writes the result back. Callers read and
 * write through expressions such as c => c.UploadWindowWidth, and each successful set saves the
 * whole file. Failures are logged instead of thrown.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Linq;
using Calbedex.Plugins.Core.PluginSimulator;

namespace Calbedex.Plugins.Core.Config
{
    [Serializable]
    public sealed class UserConfig
    {
        private const string USER_CONFIG_FILENAME = "PluginsUserConfig.xml";
        private static UserConfig _currentConfig;
        
        public bool FirstTimeOpeningUpload { get; set; } = true;
        public string LastCheckedSimulatorVersion { get; set; } = CalbedexPluginSimulator.DEFAULT_SIMULATOR_VERSION;
        public DateTime LastInstalledSimulatorDate { get; set; }
        public int UploadWindowWidth { get; set; }
        public int UploadWindowHeight { get; set; }
        public bool ShowViewsInUI { get; set; } = true;

        private UserConfig()
        {
        }

        static UserConfig()
        {
            InitConfig();
        }
        
        public static void InitConfig()
        {
            var configFilePath = GetConfigFilePath();
            _currentConfig = new UserConfig();
            
            // With no saved file the property initializer defaults are kept.
            if (File.Exists(configFilePath))
                LoadConfig(configFilePath);
            
            // Saving unconditionally creates the file on first run and otherwise rewrites it with
            // the loaded values.
            SaveConfig();
        }
        
        /// <summary>
        /// Returns the value from before the update, e.g. a stored width of 800 set to 1024 returns
        /// 800.
        /// </summary>
        public static T GetAndSetProperty<T>(Expression<Func<UserConfig, T>> propertyExpression, T newValue)
        {
            var returnValue = GetProperty(propertyExpression);
            SetProperty(propertyExpression, newValue);
            return returnValue;
        }
        
        public static void SetProperty<T>(Expression<Func<UserConfig, T>> propertyExpression, T value)
        {
            try
            {
                PropertyInfo propertyInfo = null;

                // A direct property access such as c => c.ShowViewsInUI arrives as a
                // MemberExpression.
                if (propertyExpression.Body is MemberExpression memberExpression &&
                    memberExpression.Member is PropertyInfo member)
                    propertyInfo = member;

                // Get value type boxed in Convert(). ValueType : Object
                else if (propertyExpression.Body is UnaryExpression unaryExpression &&
                         unaryExpression.Operand is MemberExpression operandMemberExpression &&
                         operandMemberExpression.Member is PropertyInfo memberInfo)
                {
                    // Reached when T is wider than the property type, e.g. object for an int
                    // property, which wraps the access in a Convert node.
                    propertyInfo = memberInfo;
                }

                // An expression that is not a property access, such as a method call, leaves
                // propertyInfo null, so nothing is set, saved or logged.
                if (propertyInfo != null)
                {
                    propertyInfo.SetValue(_currentConfig, value);
                    SaveConfig();
                }
            }
            catch (Exception e)
            {
                DiagnosticLogger.LogError($@"Exception while setting property to value {value}: {e.Message}", e);
            }
        }
        
        public static T GetProperty<T>(Expression<Func<UserConfig, T>> propertyExpression)
        {
            try
            {
                // Compiled on every call; any exception from compiling or running the expression
                // is logged and yields default(T), so callers cannot tell a failure from a stored
                // default.
                return propertyExpression.Compile().Invoke(_currentConfig);
            }
            catch (Exception e)
            {
                DiagnosticLogger.LogError($@"{nameof(GetProperty)}<T> failed. Returning {default(T)}.", e);
                return default(T);
            }
        }

        #region XML Serialization
        
        public static void SaveConfig()
        {
            var filePath = GetConfigFilePath();
            try
            {
                XElement xml = new ConfigSerializer().SerializeObject(_currentConfig, null);

                // FileMode.Create truncates an existing file, so a successful save replaces the
                // previous contents completely.
                using (var stream = new FileStream(filePath, FileMode.Create))
                {
                    xml.Save(stream);
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogger.LogError($@"Exception while saving config xml: {ex.Message}", ex);
            }
        }

        private static void LoadConfig(string configFilePath)
        {
            try
            {
                ConfigSerializer serializer = new ConfigSerializer();
                XDocument xml;
                using (FileStream stream = new FileStream(configFilePath, FileMode.Open))
                {
                    xml = XDocument.Load(stream);
                }

                // Deserializes into the already-built instance instead of creating one, so it
                // depends on InitConfig assigning _currentConfig first.
                serializer.DeserializeObject(xml.Root, _currentConfig, null);
            }
            catch (Exception ex)
            {
                DiagnosticLogger.LogError($@"Exception while loading xml: {ex.Message}", ex);
            }
        }
        
        private static string GetConfigFilePath()
        {
            var appdataCachePath = AppPaths.GetAppDataCachePath();
            return Path.Combine(appdataCachePath, USER_CONFIG_FILENAME);
        }
        #endregion
    }
}
