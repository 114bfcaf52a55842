/*
 * Keeps one per-user settings object in memory and mirrors it to an XML file in the app data
 * subfolder. The static constructor loads the file once, if present, into a fresh instance and at
 * once writes it back, so a missing file gets created. Callers read and write settings through
 * expression-based accessors, and each successful set saves the whole object to disk. Failures to
 * load, save, get or set are logged rather than thrown.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Linq;

namespace Calbedex.Plugins.Core.Config;

[Serializable]
public sealed class UserConfig
{
    private const string USER_CONFIG_FILENAME = "PluginsUserConfig.xml";

    /// <summary>
    /// The single shared instance; the private constructor keeps other code from making more, and
    /// every static accessor works on this object.
    /// </summary>
    private static UserConfig _currentConfig;

    private bool _firstTimeOpeningUpload = true;

    private string _lastCheckedSimulatorVersion = "2024.10.39";

    private DateTime _lastInstalledSimulatorDate;

    private int _uploadWindowWidth;

    private int _uploadWindowHeight;

    private bool _showViewsInUI = true;

    public bool FirstTimeOpeningUpload
    {
        get
        {
            return _firstTimeOpeningUpload;
        }
        set
        {
            _firstTimeOpeningUpload = value;
        }
    }

    public string LastCheckedSimulatorVersion
    {
        get
        {
            return _lastCheckedSimulatorVersion;
        }
        set
        {
            _lastCheckedSimulatorVersion = value;
        }
    }

    public DateTime LastInstalledSimulatorDate
    {
        get
        {
            return _lastInstalledSimulatorDate;
        }
        set
        {
            _lastInstalledSimulatorDate = value;
        }
    }

    public int UploadWindowWidth
    {
        get
        {
            return _uploadWindowWidth;
        }
        set
        {
            _uploadWindowWidth = value;
        }
    }

    public int UploadWindowHeight
    {
        get
        {
            return _uploadWindowHeight;
        }
        set
        {
            _uploadWindowHeight = value;
        }
    }

    public bool ShowViewsInUI
    {
        get
        {
            return _showViewsInUI;
        }
        set
        {
            _showViewsInUI = value;
        }
    }

    private UserConfig()
    {
    }

    static UserConfig()
    {
        InitConfig();
    }

    /// <summary>
    /// Builds a new default instance before loading, so a repeat call discards in-memory values;
    /// the save afterwards writes the result back, which creates the file on first run.
    /// </summary>
    public static void InitConfig()
    {
        string configFilePath = GetConfigFilePath();
        _currentConfig = new UserConfig();
        if (File.Exists(configFilePath))
        {
            LoadConfig(configFilePath);
        }
        SaveConfig();
    }

    /// <summary>
    /// Returns the value from before the change, then applies newValue; with ShowViewsInUI true and
    /// newValue false it returns true and saves false.
    /// </summary>
    public static T GetAndSetProperty<T>(Expression<Func<UserConfig, T>> propertyExpression, T newValue)
    {
        T property = GetProperty(propertyExpression);
        SetProperty(propertyExpression, newValue);
        return property;
    }

    public static void SetProperty<T>(Expression<Func<UserConfig, T>> propertyExpression, T value)
    {
        try
        {
            PropertyInfo propertyInfo = null;
            // A plain access such as c => c.UploadWindowWidth gives a MemberExpression; when the
            // lambda's result is converted, for instance to object, the access is wrapped in a
            // UnaryExpression, so both shapes are unwrapped.
            if (propertyExpression.Body is MemberExpression memberExpression && memberExpression.Member is PropertyInfo propertyInfo2)
            {
                propertyInfo = propertyInfo2;
            }
            else if (propertyExpression.Body is UnaryExpression unaryExpression && unaryExpression.Operand is MemberExpression memberExpression2 && memberExpression2.Member is PropertyInfo propertyInfo3)
            {
                propertyInfo = propertyInfo3;
            }
            // If the expression names no property, nothing is set or saved and nothing is logged.
            if (propertyInfo != null)
            {
                propertyInfo.SetValue(_currentConfig, value, null);
                SaveConfig();
            }
        }
        catch (Exception ex)
        {
            FileLogger.Error($"Error setting value of '{value}' of UserConfig ({ex.Message}).", ex);
        }
    }

    public static T GetProperty<T>(Expression<Func<UserConfig, T>> propertyExpression)
    {
        try
        {
            // The expression is compiled on every call, so it may be any computation over the
            // instance, not only a property read.
            return propertyExpression.Compile().Invoke(_currentConfig);
        }
        catch (Exception exception)
        {
            FileLogger.Error(string.Format("Error getting value of '{0}' from user config (Expected '{1}').", "[Unknown]", default(T)), exception);
        }
        return default(T);
    }

    public static void SaveConfig()
    {
        string configFilePath = GetConfigFilePath();
        try
        {
            XElement xElement = new XmlDataSerializer().ToXElement(_currentConfig, null);
            using FileStream fileStream = new FileStream(configFilePath, FileMode.Create);
            xElement.Save(fileStream);
        }
        catch (Exception ex)
        {
            FileLogger.Error("Failed to save Calbedex user configuration (" + ex.Message + ").", ex);
        }
    }

    private static void LoadConfig(string configFilePath)
    {
        try
        {
            XmlDataSerializer xmlDataSerializer = new XmlDataSerializer();
            using FileStream inStream = new FileStream(configFilePath, FileMode.Open);
            // Writes the file's values into the existing default instance rather than creating a
            // new one.
            xmlDataSerializer.PopulateObject(XDocument.Load(inStream).Root, _currentConfig, null);
        }
        catch (Exception ex)
        {
            FileLogger.Error("Failed to load Calbedex user configuration (" + ex.Message + ").", ex);
        }
    }

    private static string GetConfigFilePath()
    {
        return Path.Combine(AppUtilities.GetDataSubFolder(), "PluginsUserConfig.xml");
    }
}
