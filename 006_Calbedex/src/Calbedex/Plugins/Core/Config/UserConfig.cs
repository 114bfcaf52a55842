/*
 * Keeps one process-wide set of user settings in memory and mirrors it to an XML file in the
 * plugins' roaming app-data folder. The static constructor runs InitConfig, which builds a default
 * instance, overlays values from the file if one exists, and writes the result back. Callers read
 * and write settings through the static GetProperty, SetProperty and GetAndSetProperty helpers,
 * passing a property lambda such as c => c.ShowViewsInUI. Each successful set immediately rewrites
 * the whole file.
 */
using System;
using System.Dynamic;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Linq;
using LogMessageTemplates = Calbedex.Plugins.Core.Logging.LogMessageTemplates;

namespace Calbedex.Plugins.Core.Config
{
    [Serializable]
    public sealed class UserConfig
    {
        #region Fields

        private const string USER_CONFIG_FILENAME = "PluginsUserConfig.xml";

        /// <summary>
        /// Shared instance that every static accessor reads and writes; InitConfig replaces it with
        /// a new object.
        /// </summary>
        private static UserConfig _currentConfig;

        #endregion

        #region Constructors

        // Constructor must be private to ensure that this class is a singleton.
        private UserConfig()
        {
        }

        /// <summary>
        /// Runs once before the first static member is used, so the file is loaded before any Get
        /// or Set call.
        /// </summary>
        static UserConfig()
        {
            InitConfig();
        }

        #endregion

        #region Properties

        public DateTime LastInstalledSimulatorDate { get; set; }
        public bool FirstTimeOpeningUpload { get; set; } = true;
        public string LastCheckedSimulatorVersion { get; set; } = StaticStrings.NOT_AVAILABLE;
        public int UploadWindowWidth { get; set; } = 0;
        public int UploadWindowHeight { get; set; } = 0;
        public bool ShowViewsInUI { get; set; } = true;

        #endregion

        #region Methods

        public static void InitConfig()
        {
            var configFilePath = GetConfigFilePath();

            // LoadConfig fills this existing instance, so the property initializer values are what
            // remain when no file exists.
            _currentConfig = new UserConfig();

            if (File.Exists(configFilePath))
            {
                LoadConfig(configFilePath);
            }

            // Saves even after a successful load, which creates the file on the first run.
            SaveConfig();
        }

        public static TPropertyType GetAndSetProperty<TPropertyType>(Expression<Func<UserConfig, TPropertyType>> propertyExpression, TPropertyType newValue)
        {
            // Returns the value from before the change: if ShowViewsInUI is true and newValue is
            // false, true is returned and false is persisted.
            var currentValue = GetProperty(propertyExpression); // Get the current value from the static instance
            SetProperty(propertyExpression, newValue); // Set the new value and save it
            return currentValue;
        }

        public static void SetProperty<TPropertyType>(Expression<Func<UserConfig, TPropertyType>> propertyExpression, TPropertyType value)
        {
            try
            {
                PropertyInfo propertyName = null;
                // A plain c => c.Prop gives a MemberExpression; the UnaryExpression branch handles
                // lambdas wrapped in a conversion, such as a value-type property returned as
                // object.
                if (propertyExpression.Body is MemberExpression propertyExpressionBody)
                {
                    if (propertyExpressionBody.Member is PropertyInfo propertyInfo)
                    {
                        propertyName = propertyInfo;
                    }
                }
                else if (propertyExpression.Body is UnaryExpression unaryExpression)
                {
                    if (unaryExpression.Operand is MemberExpression unaryExpressionBody)
                    {
                        if (unaryExpressionBody.Member is PropertyInfo propertyInfo)
                        {
                            propertyName = propertyInfo;
                        }
                    }
                }

                // Expressions that are not a property access, such as a field or a method call,
                // set and save nothing, and no error is raised.
                if (propertyName != null)
                {
                    propertyName.SetValue(_currentConfig, value);
                    SaveConfig();
                }
            }
            catch (Exception ex)
            {
                // Failures from SetValue, such as a property without a setter or a value of the
                // wrong type, are logged rather than thrown.
                Logger.Error($"Could not set the value {value} to the UserConfig property. {ex.Message}", ex);
            }
        }

        public static TPropertyType GetProperty<TPropertyType>(Expression<Func<UserConfig, TPropertyType>> propertyExpression)
        {
            try
            {
                // Compiles the lambda on every call and runs it against the shared instance; any
                // exception falls back to default(TPropertyType).
                return propertyExpression.Compile().Invoke(_currentConfig);
            }
            catch (Exception ex)
            {
                Logger.Error($"{LogMessageTemplates.ProblemGetUserConfigProperty}Default value {default(TPropertyType)} has been returned.", ex);
            }

            return default(TPropertyType);
        }

        /// <summary>
        /// Serializes and saves a config object as XML.
        /// </summary>
        public static void SaveConfig()
        {
            // The XML-serializer needs write-permission in the directory, so it needs to save it to an accessible path in a SpecialFolder
            string configFilePath = GetConfigFilePath();

            try
            {
                var converter = new ConfigSerializer();
                XElement xDocument = converter.SerializeObject(_currentConfig, null);

                // FileMode.Create truncates an existing file, so every save rewrites the complete
                // document.
                using (FileStream fs = new FileStream(configFilePath, FileMode.Create))
                {
                    xDocument.Save(fs);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Config updating failed: " + ex.Message + ". Deleting old config file.", ex);
            }
        }


        private static void LoadConfig(string configFilePath)
        {
            var converter = new ConfigSerializer();
            try
            {
                using (FileStream fs = new FileStream(configFilePath, FileMode.Open))
                {
                    // Uses the root element of the loaded document as the source.
                    converter.DeSerializeObject(XDocument.Load(fs).Root, _currentConfig, null);
                }
            }

            catch (Exception ex)
            {
                // After a failure, startup continues with whatever values the instance holds, and
                // InitConfig then saves those over the file.
                Logger.Error("Problem loading settings from config file: " + ex.Message + ". Old settings lost", ex);
            }
        }

        private static string GetConfigFilePath()
        {
            string applicationData = AppDataLocator.GetPluginsRoamingAppDataLocation();
            // The file name is fixed, so every caller reads and writes the same file.
            return Path.Combine(applicationData, USER_CONFIG_FILENAME);
        }

        #endregion
    }
}
