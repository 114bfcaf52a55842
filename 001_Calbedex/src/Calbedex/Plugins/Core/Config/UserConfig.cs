/*
 * Keeps per-user plugin settings in an XML file in the cache folder, all held in one shared
 * instance. The static constructor calls InitConfig on first use of the type. InitConfig creates
 * defaults, loads the file if it exists, upgrades its version number and saves it back. Callers
 * read and write settings through the expression-based GetProperty and SetProperty helpers. Each
 * successful set rewrites the whole file. Load, save and property errors are logged and never
 * thrown to the caller.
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
        /// <summary>
        /// Combined with the cache folder in GetConfigFilePath.
        /// </summary>
        private const string USER_CONFIG_FILENAME = "PluginsUserConfig.xml";
        /// <summary>
        /// The single instance the static helpers act on; InitConfig replaces it each time it runs.
        /// </summary>
        private static UserConfig _currentConfig = null;

        // every time we add a constructor field, we bump the version number by 1
        // this will sanity check older user configs on the user's machine
        // (see also PerformVersionChangeCleanupIfAny())

        // Should be ordered in a way that LatestVersion is the last enum (eg. Initial = 0, Second = 1, LatestVersion = 1)
        public enum UserConfigVersion
        {
            /// <summary>
            /// Ordered by value. LatestVersion is an alias for 1, so a stored version of 2
            /// (VersionPlusOne) also differs from LatestVersion and is reset to 1 during cleanup.
            /// </summary>
            Initial = 0,
            FMFixUseNewUploadDefault = 1,
            VersionPlusOne = 2,
            LatestVersion = FMFixUseNewUploadDefault
        }

        /// <summary>
        /// New instances start at version 1, so defaults created without a file need no upgrade.
        /// </summary>
        public UserConfigVersion ConfigVersion = UserConfigVersion.FMFixUseNewUploadDefault;

        private bool m_firstTimeOpeningUpload = true;
        private string m_lastCheckedSimulatorVersion = null;
        /// <summary>
        /// Unset, this holds DateTime.MinValue; the width below holds 0 until assigned.
        /// </summary>
        private DateTime m_lastInstalledSimulatorDate;
        private int m_uploadWindowWidth;
        private int m_uploadWindowHeight = 0;
        private bool m_useNewUpload = true;
        private bool m_showViewsInUI = true;

        /// <summary>
        /// Private, so InitConfig is the only code that creates an instance.
        /// </summary>
        private UserConfig()
        {
            return;
        }

        /// <summary>
        /// Runs once, before any static member is first used, so _currentConfig is loaded before
        /// the helpers touch it.
        /// </summary>
        static UserConfig()
        {
            // Do all setup of all fields here
            InitConfig();
        }

        public bool FirstTimeOpeningUpload
        {
            get { return m_firstTimeOpeningUpload; }
            set { m_firstTimeOpeningUpload = value; }
        }

        public string LastCheckedSimulatorVersion
        {
            get { return m_lastCheckedSimulatorVersion; }
            set { m_lastCheckedSimulatorVersion = value; }
        }

        public DateTime LastInstalledSimulatorDate
        {
            get { return m_lastInstalledSimulatorDate; }
            set { m_lastInstalledSimulatorDate = value; }
        }

        public int UploadWindowWidth
        {
            get { return m_uploadWindowWidth; }
            set { m_uploadWindowWidth = value; }
        }

        public int UploadWindowHeight
        {
            get { return m_uploadWindowHeight; }
            set { m_uploadWindowHeight = value; }
        }

        public bool UseNewUpload
        {
            get { return m_useNewUpload; }
            set { m_useNewUpload = value; }
        }

        public bool ShowViewsInUI
        {
            get { return m_showViewsInUI; }
            set { m_showViewsInUI = value; }
        }

        public static void InitConfig()
        {
            var configFilePath = GetConfigFilePath();

            // Defaults are created first, and LoadConfig fills in this same instance from the
            // file.
            _currentConfig = new UserConfig();

            if (File.Exists(configFilePath))
            {
                LoadConfig(configFilePath);
                // Version cleanup runs only when a file was read; defaults are already at the
                // latest version.
                PerformVersionChangeCleanupIfAny();
            }
            // Saves in both cases, which creates the file on first run and writes back any
            // upgraded version.
            SaveConfig();
        }

        /// <summary>
        /// Gets the existing Value of the given property and sets a new Value to it.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyExpression"></param>
        /// <param name="newValue"></param>
        public static T GetAndSetProperty<T>(Expression<Func<UserConfig, T>> propertyExpression, T newValue)
        {
            // The old value is returned even if the set below fails, because that failure is only
            // logged.
            T oldValue = GetProperty<T>(propertyExpression);
            SetProperty(propertyExpression, newValue);

            return oldValue;
        }

        /// <summary>
        /// Set a new Value for the given property.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyExpression"></param>
        public static void SetProperty<T>(Expression<Func<UserConfig, T>> propertyExpression, T value)
        {
            PropertyInfo propertyInfo = null;

            try
            {
                // Two expression shapes are recognised: a plain member access such as c =>
                // c.UseNewUpload, and the same access inside a conversion such as c =>
                // (object)c.UploadWindowWidth. Other shapes leave propertyInfo null. Fields also
                // leave it null, because their member is not a PropertyInfo, so c =>
                // c.ConfigVersion sets and saves nothing and logs nothing.
                MemberExpression memberExpr = propertyExpression.Body as MemberExpression;
                if (memberExpr != null)
                {
                    var propInfo = memberExpr.Member as PropertyInfo;
                    if (propInfo != null)
                    {
                        propertyInfo = propInfo;
                    }
                }
                else
                {
                    UnaryExpression unaryExpr = propertyExpression.Body as UnaryExpression;
                    if (unaryExpr != null)
                    {
                        var operandMemberExpr = unaryExpr.Operand as MemberExpression;
                        if (operandMemberExpr != null)
                        {
                            var unaryPropertyInfo = operandMemberExpr.Member as PropertyInfo;
                            if (unaryPropertyInfo != null)
                            {
                                propertyInfo = unaryPropertyInfo;
                            }
                        }
                    }
                }

                if (propertyInfo != null)
                {
                    // A value of the wrong type makes SetValue throw; the catch below logs it and
                    // nothing is saved.
                    propertyInfo.SetValue(_currentConfig, value);
                    // Every successful set rewrites the whole file.
                    SaveConfig();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("Failed to detect the SetName the the property [{0}]. Exception Message: {1}", value, ex.Message), ex);
            }
        }

        /// <summary>
        /// Gets the Value of the given property.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyExpression"></param>
        public static T GetProperty<T>(Expression<Func<UserConfig, T>> propertyExpression)
        {
            try
            {
                // The expression is compiled on every call. Unlike SetProperty, reading accepts
                // any expression, including fields and computed values.
                var func = propertyExpression.Compile();

                T result;

                var value = func(_currentConfig);

                result = value;

                return result;
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("Failed to get the value from {0}. Will return default value {1}", nameof(propertyExpression), default(T)), ex);
            }
            // Reached only after an exception; callers cannot tell a failed read from a stored
            // default.
            return default(T);
        }

        public static void SaveConfig()
        {
            var configFilePath = GetConfigFilePath();

            try
            {
                var configSerializer = new XElementSerializer();
                // The whole current instance is serialized into one element for the file.
                var xElement = configSerializer.ToElement(_currentConfig, (XElement)null);

                // FileMode.Create truncates any existing file. If writing fails, the error is
                // logged and the caller gets no signal.
                using (FileStream configFile = new FileStream(configFilePath, FileMode.Create))
                {
                    xElement.Save(configFile);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to save user config. (" + ex.Message + ")", ex);
            }
        }

        private static void LoadConfig(string configFilePath)
        {
            try
            {
                var configSerializer = new XElementSerializer();
                XDocument doc;

                // The stream is closed before Populate runs. If reading or parsing throws, the
                // instance keeps the defaults set in InitConfig.
                using (FileStream configFile = new FileStream(configFilePath, FileMode.Open))
                {
                    doc = XDocument.Load(configFile);
                }
                configSerializer.Populate(doc.Root, _currentConfig, null);
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to load user config. (" + ex.Message + ")", ex);
            }
        }

        private static string GetConfigFilePath()
        {
            string AppDataFolder = AppUtilities.GetCacheFolder();

            return Path.Combine(AppDataFolder, USER_CONFIG_FILENAME);
        }

        private static void PerformVersionChangeCleanupIfAny()
        {
            // Runs only when the stored version is not 1. For example, a file at 0 gets
            // UseNewUpload set to false and its version set to 1, while a file at 2 only has its
            // version reset to 1; InitConfig then saves the result.
            if (_currentConfig.ConfigVersion != UserConfigVersion.LatestVersion) // put logic here to handle upgrade/downgrade
            {
                // The <= comparison also catches any negative stored value, not just Initial.
                if (_currentConfig.ConfigVersion <= UserConfigVersion.Initial)
                {
                    _currentConfig.UseNewUpload = false;
                }

                _currentConfig.ConfigVersion = UserConfigVersion.LatestVersion;
            }
        }
    }
}
