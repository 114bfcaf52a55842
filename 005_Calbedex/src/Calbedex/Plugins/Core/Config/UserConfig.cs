/*
 * Keeps one shared UserConfig instance of user settings and persists it as XML in the app-data
 * directory. The static constructor runs InitConfig, which creates a default instance, loads
 * values from the file when it exists, and then saves. Callers read and write settings through
 * GetProperty, SetProperty and GetAndSetProperty by passing a lambda that selects a property, and
 * each successful set rewrites the whole file. Errors while reading, setting, loading or saving
 * are logged rather than thrown.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Linq;

namespace Calbedex.Plugins.Core.Config
{
    /// <summary>
    /// Class for keeping track of config settings that a user can set
    /// </summary>
    [Serializable]
    public sealed class UserConfig
    {
        private const string USER_CONFIG_FILENAME = "PluginsUserConfig.xml";
        private bool _firstTimeOpeningUpload = true;
        private string _lastCheckedSimulatorVersion = "0.0.0";
        /// <summary>
        /// The single instance that every static accessor reads and writes; it is replaced each
        /// time InitConfig runs.
        /// </summary>
        private static UserConfig _currentConfig;
        private DateTime _lastDateSimulatorWasInstalled;
        private int _uploadWindowWidth;
        private int _uploadWindowHeight;
        private bool _showViewsInUI = true;

        private UserConfig()
        {
        }

        /// <summary>
        /// Runs InitConfig before any static member is first used, so _currentConfig exists before
        /// GetProperty or SetProperty touch it.
        /// </summary>
        static UserConfig()
        {
            InitConfig();
        }

        public bool FirstTimeOpeningUpload
        {
            get { return _firstTimeOpeningUpload; }
            set { _firstTimeOpeningUpload = value; }
        }

        public string LastCheckedSimulatorVersion
        {
            get { return _lastCheckedSimulatorVersion; }
            set { _lastCheckedSimulatorVersion = value; }
        }

        public DateTime LastInstalledSimulatorDate
        {
            get { return _lastDateSimulatorWasInstalled; }
            set { _lastDateSimulatorWasInstalled = value; }
        }

        public int UploadWindowWidth
        {
            get { return _uploadWindowWidth; }
            set { _uploadWindowWidth = value; }
        }

        public int UploadWindowHeight
        {
            get { return _uploadWindowHeight; }
            set { _uploadWindowHeight = value; }
        }

        public bool ShowViewsInUI
        {
            get { return _showViewsInUI; }
            set { _showViewsInUI = value; }
        }

        public static void InitConfig()
        {
            var configFilePath = GetConfigFilePath();

            // LoadConfig deserializes into this existing instance rather than replacing it, so
            // _currentConfig is still a non-null object with defaults when loading fails.
            _currentConfig = new UserConfig();

            // Even when the file exists, the save that follows rewrites it with the values just
            // loaded.
            if (File.Exists(configFilePath))
            {
                LoadConfig(configFilePath);
            }

            // we create the config file in case it doesnt exist yet
            SaveConfig();
        }

        /// <summary>
        /// Get a UserConfig value and save a new value
        /// </summary>
        public static T GetAndSetProperty<T>(Expression<Func<UserConfig, T>> propertyExpression, T newValue)
        {
            // The value is read before it is set, and the returned old value is whatever
            // GetProperty yields, which is default(T) if reading failed. For example, if
            // FirstTimeOpeningUpload is stored as true and newValue is false, this returns true
            // and saves false.
            var oldValue = GetProperty(propertyExpression);

            SetProperty(propertyExpression, newValue);

            return oldValue;
        }

        public static void SetProperty<T>(Expression<Func<UserConfig, T>> propertyExpression, T value)
        {
            try
            {
                PropertyInfo propInfo = null;

                // A plain lambda such as c => c.UploadWindowWidth gives a MemberExpression, and
                // its member is used only if it is a property, so a selected field is ignored.
                if (propertyExpression.Body is MemberExpression memberExpression)
                {
                    propInfo = memberExpression.Member as PropertyInfo;
                }
                else if (propertyExpression.Body is UnaryExpression unaryExpression)
                {
                    // FirstTimeOpeningUpload is set in an UnaryExpression. Probably because the compiled expression is bool? instead of bool
                    if (unaryExpression.Operand is MemberExpression operand)
                    {
                        if (operand.Member is PropertyInfo info)
                        {
                            propInfo = info;
                        }
                    }
                }

                // A selector that is not a property access, such as a method call, leaves propInfo
                // null. In that case nothing is set or saved and nothing is logged.
                if (propInfo != null)
                {
                    propInfo.SetValue(_currentConfig, value);
                    SaveConfig();
                }
            }
            catch (Exception ex)
            {
                // A failed SetValue leaves the in-memory value unchanged, and the caller gets no
                // exception. SaveConfig catches its own errors, so they don't reach this handler.
                ErrorLogger.LogError($"Error writing to Config! Using value: {value}. Error message: {ex.Message}. Attempting to write default value!", ex);
            }
        }

        public static T GetProperty<T>(Expression<Func<UserConfig, T>> propertyExpression)
        {
            try
            {
                // The lambda is compiled on every call and run against the shared instance, so any
                // selector works here, not only a property access.
                var value = propertyExpression.Compile().Invoke(_currentConfig);

                return value;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError($"Error reading from Config! Trying to read: {nameof(propertyExpression)}. Attempting to write default value {default(T)}", ex);
            }

            // Reached only when reading threw, and the caller cannot tell this default(T) from a
            // stored value.
            return default(T);
        }

        public static void SaveConfig()
        {
            var configFilePath = GetConfigFilePath();

            try
            {
                var serializer = new ConfigXmlSerializer();
                var root = serializer.Serialize(_currentConfig, null);

                // FileMode.Create creates the file or truncates it, so the written document
                // replaces the previous contents entirely.
                using (var fileStream = new FileStream(configFilePath, FileMode.Create))
                {
                    root.Save(fileStream);
                }
            }
            catch (Exception ex)
            {
                // The in-memory config stays in effect for this session even though it wasn't
                // written.
                ErrorLogger.LogError("Error Saving Plugins User Config: " + ex.Message + "\r\nThis means settings won't persist when restarting Revit", ex);
            }
        }

        private static void LoadConfig(string configFilePath)
        {
            try
            {
                var deserializer = new ConfigXmlSerializer();

                // Open and XML parse errors happen before deserializing, so a failure here leaves
                // the instance as InitConfig created it.
                using (var fileStream = new FileStream(configFilePath, FileMode.Open))
                {
                    var xmlDoc = XDocument.Load(fileStream);

                    deserializer.Deserialize(xmlDoc.Root, _currentConfig, null);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError("Error Loading Plugins User Config file: " + ex.Message, ex);
            }
        }

        private static string GetConfigFilePath()
        {
            return Path.Combine(AppDataLocator.GetDirectoryPath(), USER_CONFIG_FILENAME);
        }
    }
}
