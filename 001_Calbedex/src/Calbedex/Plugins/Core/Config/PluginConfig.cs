using System;
using System.IO;
using System.Net.Http;
using System.Xml.Linq;

namespace Calbedex.Plugins.Core.Config
{
    /// <summary>
    /// Holds the feature switches as public fields; the static state keeps one shared instance,
    /// reloaded per environment and refreshed once it is more than a day old.
    /// </summary>
    [Serializable]
    public sealed class PluginConfig
    {
        private const string PLUGIN_CONFIG_FILENAME = "PluginsConfig-v2.xml";

        private static PluginConfig _currentConfig;
        private static DateTime _lastUpdated;
        private static RPC.Environment _lastEnvironment;
        private static bool _hasEnvironmentBeenSet;

        public bool EnableIFCExport = false;
        public bool UseNewUpload = false;
        public bool EnableLiveLogging = false;
        public bool EnableMatomo = false;
        public double MatomoSampleRate;
        public bool EnableSDS = true;

        private PluginConfig() { }

        /// <summary>
        /// Fetch the given plugin configuration property
        /// </summary>
        /// <typeparam name="T">The return value of the property</typeparam>
        /// <param name="propertyExpression">The property to fetch the value of</param>
        /// <returns>The value of the given propert, or the type's default</returns>
        public static T GetProperty<T>(System.Linq.Expressions.Expression<Func<PluginConfig, T>> propertyExpression)
        {
            // Querying before the first ReadConfig would read a null instance, so callers must
            // read an environment first.
            if (!CanConfigBeQueriedForProperties())
            {
                throw new InvalidOperationException("Config cannot be queried for properties before reading the config");
            }

            // A stale config is reloaded here, so a property read can trigger a blocking download
            // and file write.
            if (HasConfigExpired())
            {
                UpdateConfig();
            }

            try
            {
                // The expression is compiled on every call; any exception from it yields
                // default(T), e.g. false for a switch and 0 for MatomoSampleRate.
                T value = propertyExpression.Compile().Invoke(_currentConfig);
                return value;
            }
            catch (Exception e)
            {
                MyGarrovelSyncLogger.LogError($"Error getting property '{nameof(propertyExpression)}' from config: returning default {default(T)}", e);
            }

            return default(T);
        }

        //Generate a default configfile
        public static bool GenerateConfigFile(string outputPath)
        {
            try
            {
                // The directory is taken from the combined file path, so it equals outputPath and
                // is created before the stream opens.
                string dir = System.IO.Path.GetDirectoryName(System.IO.Path.Combine(outputPath, PLUGIN_CONFIG_FILENAME));
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                string configPath = System.IO.Path.Combine(outputPath, PLUGIN_CONFIG_FILENAME);

                XmlSerializationHelper serializer = new XmlSerializationHelper();
                PluginConfig defaultConfig = new PluginConfig();
                // Serializes a fresh instance, so the file carries the field initializers:
                // EnableSDS true, other switches false, MatomoSampleRate 0.
                XElement configXml = serializer.SerializeToXml(defaultConfig, null);

                // FileMode.Create truncates an existing file, replacing any downloaded config with
                // defaults.
                using(System.IO.FileStream fs = new System.IO.FileStream(configPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
                {
                    configXml.Save(fs);
                }

                return true;
            }
            catch (Exception e)
            {
                MyGarrovelSyncLogger.LogError("Error generating local plugin config file at " + outputPath + ": " + e.Message, e);
            }

            return false;
        }

        private static void UpdateConfig()
        {
            // Reuses the environment from the last explicit read, so a refresh never switches
            // environment.
            ReadConfig(_lastEnvironment);
        }

        /// <summary>
        /// Read the configs for the given environment, trying to download the latest file for the environment
        /// If it fails, load the last file and, if nothing is loaded, generate a default config file
        /// Overrides the current config in memory
        /// </summary>
        /// <param name="environment"></param>
        public static void ReadConfig(RPC.Environment environment)
        {
            MyGarrovelSyncLogger.LogInformation($"Reading config for env {environment}");

            // Resetting first means fields missing from the file keep their initializer defaults
            // rather than values from the previous load.
            _currentConfig = new PluginConfig();

            //If the file does not exist, create a default config file 
            EnsureLocalConfigExistsOnPath();

            //Try to download the latest config file from aws, if we dont want to use a local version
            if (environment != RPC.Environment.Local && environment != RPC.Environment.LocalDev)
            {
                // A failed or empty download leaves the local file untouched, so the previous or
                // generated file is loaded next.
                DownloadLatestConfigFromAws(environment);
            }

            //Load the local file, which should be the newest after the download attempt
            //This also covers cases where the download does not work, and we therefore should try to load a local file
            LoadConfig();

            // Set after loading, even when loading fell back to defaults, so a failure is not
            // retried until the day expires.
            _lastUpdated = DateTime.Now;
            _lastEnvironment = environment;
            _hasEnvironmentBeenSet = true;
        }

        /// <summary>
        /// Get the path to the plugin config file on disk
        /// </summary>
        /// <returns></returns>
        private static string GetConfigFilePath()
        {
            return System.IO.Path.Combine(AssemblyUtility.PluginRuntimePath(), PLUGIN_CONFIG_FILENAME);
        }

        /// <summary>
        /// Try to download the latest plugin config from aws
        /// </summary>
        /// <param name="environment"></param>
        /// <returns></returns>
        private static void DownloadLatestConfigFromAws(RPC.Environment environment)
        {
            using (HttpClient client = new HttpClient())
            {
                try
                {
                    string url = $"https://media.example/plugins/environment/{environment.ToString().ToLowerInvariant()}/{PLUGIN_CONFIG_FILENAME}";

                    // Blocks on the async call; a non-success status throws and is logged below
                    // instead of overwriting the local file.
                    HttpResponseMessage response = client.GetAsync(url).Result;
                    response.EnsureSuccessStatusCode();

                    // Only an explicit zero length is rejected; a missing header (null) still
                    // proceeds to overwrite the file.
                    if (response.Content.Headers.ContentLength == 0)
                    {
                        MyGarrovelSyncLogger.LogError($"Content-length of request to {url} had zero length", null);
                        return;
                    }

                    //Copy the downloaded file ontop of the local file, overwriting it
                    string filePath = GetConfigFilePath();

                    // The local file is truncated before copying, so a copy that fails midway can
                    // leave a partial file that LoadConfig then rejects.
                    using (Stream remoteFileStream = response.Content.ReadAsStreamAsync().Result)
                    using (FileStream localFileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        remoteFileStream.CopyTo(localFileStream);
                    }

                    MyGarrovelSyncLogger.LogInformation("Downloaded plugin config successfully from AWS");
                }
                catch (HttpRequestException e)
                {
                    MyGarrovelSyncLogger.LogError("HttpRequestException downloading latest plugin config from AWS", e);
                    return;
                }
                catch (Exception e)
                {
                    MyGarrovelSyncLogger.LogError("Error downloading latest plugin version from AWS", e);
                    return;
                }
            }
        }

        /// <summary>
        /// If the config file is not found, create one at the given path
        /// </summary>
        private static void EnsureLocalConfigExistsOnPath()
        {
            bool configFileExists = System.IO.File.Exists(GetConfigFilePath());
            if(!configFileExists)
            {
                if(!GenerateConfigFile(AssemblyUtility.PluginRuntimePath()))
                {
                    MyGarrovelSyncLogger.LogError("Could not generate the plugin config file", null);
                }
            }
        }

        /// <summary>
        /// Load the local plugin xml config from the config file path
        /// </summary>
        private static void LoadConfig()
        {
            //Try to read the local config file
            try
            {
                string filePath = GetConfigFilePath();
                XmlSerializationHelper serializer = new XmlSerializationHelper();

                // Any read or parse error falls back to a fresh default instance instead of a
                // partly filled one.
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    XDocument xDocument = XDocument.Load(fileStream);
                    serializer.DeserializeFromXml(xDocument.Root, _currentConfig, null);
                }

                string loadedConfigString = _currentConfig.GetPropertiesString();
                MyGarrovelSyncLogger.LogDebug("Loaded plugin config: " + loadedConfigString, null);
            }
            catch (Exception e)
            {
                MyGarrovelSyncLogger.LogError($"Error loading plugin config: {e.Message}, using default config", e);
                _currentConfig = new PluginConfig();
            }
        }

        private static bool CanConfigExpire()
        {
            // Only Local never expires; LocalDev still refreshes daily, though its refresh skips
            // the download and only reloads the file.
            if (_lastEnvironment == RPC.Environment.Local)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check whether the config has expired and needs to be updated
        /// </summary>
        private static bool HasConfigExpired()
        {
            DateTime now = DateTime.Now;
            // Expires when the last update is older than 24 hours, e.g. read at 09:00 Monday
            // expires after 09:00 Tuesday.
            DateTime expiredTime = now.AddDays(-1);

            if (CanConfigExpire())
            {
                return _lastUpdated < expiredTime;
            }
            return false;
        }

        public static bool CanConfigBeQueriedForProperties()
        {
            return _hasEnvironmentBeenSet;
        }
    }
}
