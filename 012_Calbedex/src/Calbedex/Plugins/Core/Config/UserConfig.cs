namespace Calbedex.Plugins.Core.Config;

using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Serialization;
using Calbedex.Plugins.Core.Client.Shared.Constants;

/// <summary>
/// User grained config. Configuration that is applied just for the current user.
/// </summary>
[Serializable]
public sealed class UserConfig
{
    /// <summary>
    /// Name of the plugins user config file.
    /// </summary>
    private const string USER_CONFIG_FILENAME = "PluginsUserConfig.xml";

    /// <summary>
    /// current config for the current user.
    /// </summary>
    private static UserConfig _currentConfig;

    /// <summary>
    /// Initializes a new instance of the <see cref="UserConfig"/> class.
    /// </summary>
    private UserConfig() {
    }

    /// <summary>
    /// Initializes static members of the <see cref="UserConfig"/> class.
    /// </summary>
    static UserConfig() {
        // Runs once per process before first use of UserConfig, so the file is read and rewritten
        // as soon as the type is touched.
        InitConfig();
    }

    /// <summary>
    /// Determines whether the upload window is opened for the first time
    /// </summary>
    public bool FirstTimeOpeningUpload { get; set; } = true;

    /// <summary>
    /// Gets or sets the last checked simulator version
    /// </summary>
    public string LastCheckedSimulatorVersion { get; set; } = Consts.dafaults.simulatorVersion;

    /// <summary>
    /// Gets or sets the DateTime of when the simulator was last installed
    /// </summary>
    public DateTime LastInstalledSimulatorDate { get; set; }

    /// <summary>
    /// Determines the width of the upload window
    /// </summary>
    public int UploadWindowWidth { get; set; }

    /// <summary>
    /// Determines the height of the upload window
    /// </summary>
    public int UploadWindowHeight { get; set; }

    /// <summary>
    /// Determines the visibility of the views in the upload window
    /// </summary>
    public bool ShowViewsInUI { get; set; } = true;

    /// <summary>
    /// Inits the configuration.
    /// </summary>
    public static void InitConfig() {
        // Starts from a new instance so properties keep their initialiser defaults for any value
        // missing from the file or when loading fails.
        string configFilePath = GetConfigFilePath();
        _currentConfig = new UserConfig();

        // With no file, defaults are used and the save below creates the file.
        if (File.Exists(configFilePath)) {
            // Overwrites only the properties found in the file; on a load error the defaults stay
            // and the error is logged.
            LoadConfig(configFilePath);
        }

        //Store to file.
        SaveConfig();
    }

    /// <summary>
    /// Gets the config property value by expression and set new config property value by expression.
    /// </summary>
    /// <typeparam name="T">type of the config property.</typeparam>
    /// <param name="propertyExpression">config property selection expression.</param>
    /// <param name="newValue">new config property value.</param>
    /// <returns>current value of the config property.</returns>
    public static T GetAndSetProperty<T>(Expression<Func<UserConfig, T>> propertyExpression, T newValue) {
        // Reads before writing so the previous value is returned; writing also saves the whole
        // config to disk.
        var oldValue = GetProperty(propertyExpression);
        SetProperty(propertyExpression, newValue);

        return oldValue;
    }

    /// <summary>
    /// Tries to set the config property value, if property can be set.
    /// </summary>
    /// <typeparam name="T">type of the config property.</typeparam>
    /// <param name="propertyExpression">config property selection expression.</param>
    /// <param name="value">new value of the config property.</param>
    public static void SetProperty<T>(Expression<Func<UserConfig, T>> propertyExpression, T value) {
        // Failures are logged and swallowed, so a bad expression or value leaves the config
        // unchanged without telling the caller.
        try {
            PropertyInfo info = null;

            // Handles a plain property access, such as c => c.UploadWindowWidth.
            if (propertyExpression.Body is MemberExpression memberExpression
                && memberExpression.Member is PropertyInfo propertyInfoDirectAccess) {
                info = propertyInfoDirectAccess;
            }
            else if (propertyExpression.Body is UnaryExpression unaryExpression
                && unaryExpression.Operand is MemberExpression memberExpressionCast
                && memberExpressionCast.Member is PropertyInfo propertyInfoInderectedAccess) {
                // Handles a property access wrapped in a conversion, which the compiler adds when
                // T differs from the property type, for example c => (object)c.ShowViewsInUI.
                info = propertyInfoInderectedAccess;
            }

            // An expression that is not a property access is ignored silently, and nothing is
            // saved.
            if (info != default) {
                // Each successful set rewrites the full file at once.
                info.SetValue(_currentConfig, value);
                SaveConfig();
            }
        }
        catch (Exception ex) {
            ErrorLogger.LogError(string.Format(Properties.Localisation.UserConfig_FailedToSetValue, value, ex.Message), ex);
        }
    }

    /// <summary>
    /// Gets the property value of the configuration class.
    /// </summary>
    /// <typeparam name="T">type of the config property.</typeparam>
    /// <param name="propertyExpression">config property selection expression.</param>
    /// <returns>value of the config property.</returns>
    public static T GetProperty<T>(Expression<Func<UserConfig, T>> propertyExpression) {
        try {
            // Compiles the expression on every call; any exception is logged and default(T) is
            // returned, so a default result can mean either a real value or a failure.
            return propertyExpression.Compile()(_currentConfig);
        }
        catch (Exception ex) {
            ErrorLogger.LogError(
                string.Format(Properties.Localisation.UserConfig_FailedToGetValue, typeof(T), default(T)),
                ex);

            return default;
        }
    }

    /// <summary>
    /// Saves the config to file.
    /// </summary>
    public static void SaveConfig() {
        var configFilePath = GetConfigFilePath();

        try {
            XElement xmlConfig;
            ConfigXmlSerializer wrapper = new ConfigXmlSerializer();

            // Serializes the current in-memory config, so every property is written, including
            // those still at their defaults.
            xmlConfig = wrapper.Serialize(_currentConfig, null);

            // FileMode.Create truncates an existing file, so a failure while saving can leave it
            // partly written; the error is only logged.
            using (var stream = new FileStream(configFilePath, FileMode.Create)) {
                xmlConfig.Save(stream);
            }
        }
        catch (Exception e) {
            ErrorLogger.LogError(Properties.Localisation.UserConfig_FailedToSerialize + e.Message + Properties.Localisation.UserConfig_PrettyMuchLost, e);
        }
    }

    /// <summary>
    /// Loads the config from a file.
    /// </summary>
    /// <param name="configFilePath">The full path of the configuration file.</param>
    private static void LoadConfig(string configFilePath) {
        try {
            var wrapper = new ConfigXmlSerializer();
            XDocument configXml;
            using (var stream = new FileStream(configFilePath, FileMode.Open)) {
                configXml = XDocument.Load(stream);
            }

            // Fills the existing _currentConfig in place instead of replacing it, so defaults
            // survive for absent elements.
            wrapper.Deserialize(configXml.Root, _currentConfig, null);
        }
        catch (Exception e) {
            ErrorLogger.LogError(Properties.Localisation.UserConfig_FailedToLoad + e.Message + Properties.Localisation.UserConfig_WillUseDefaultValues, e);
        }
    }

    /// <summary>
    /// Gets the config file path.
    /// </summary>
    /// <returns>The full path of the configuration file.</returns>
    private static string GetConfigFilePath() {
        // One file per user app-data folder, shared by every caller in the process through the
        // static instance.
        return Path.Combine(AppDataLocator.GetAppDataPath(), USER_CONFIG_FILENAME);
    }
}
