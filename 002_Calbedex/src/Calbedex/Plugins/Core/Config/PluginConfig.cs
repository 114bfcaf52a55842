using System;
using System.IO;
using System.Linq.Expressions;
using System.Net.Http;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Helpers;
using Calbedex.Plugins.Core.RPC;

namespace Calbedex.Plugins.Core.Config
{
    /// <summary>
    /// Stores plugin configuration
    /// </summary>
    [Serializable]
    public sealed class PluginConfig
    {
        /// <summary>
        /// Config filename
        /// </summary>
        private const string PLUGIN_CONFIG_FILENAME = "PluginsConfig-v2.xml";

        /// <summary>
        /// Stores the last config read
        /// </summary>
        private static PluginConfig _currentConfig;

        /// <summary>
        /// Stores the last time the config was updated
        /// </summary>
        private static DateTime _lastUpdated;

        /// <summary>
        /// Stores the last used environment
        /// </summary>
        private static Environment _lastEnvironment;

        /// <summary>
        /// Stores if the environment has been set, so code can inform user to configure it
        /// </summary>
        private static bool _hasEnvironmentBeenSet;

        /// <summary>
        /// Whether IFC export is enabled
        /// </summary>
        public bool EnableIFCExport;

        /// <summary>
        /// Whether new upload processing should be used
        /// </summary>
        public bool UseNewUpload;

        /// <summary>
        /// Whether log messages are continuously sent to the log server
        /// </summary>
        public bool EnableLiveLogging;

        /// <summary>
        /// Whether SDS token flow is to be enabled
        /// </summary>
        public bool EnableSDS = true;
        
        /// <summary>
        /// Whether to enable Matomo telemetry
        /// </summary>
        public bool EnableMatomo;

        /// <summary>
        /// Sample rate used for Matomo telemetry
        /// </summary>
        public double MatomoSampleRate;

        /// <summary>
        /// Instantiates a new config
        /// </summary>
        private PluginConfig()
        {
        }

        /// <summary>
        /// Gets the value a property of the last config read.
        /// </summary>
        public static T GetProperty<T>(Expression<Func<PluginConfig, T>> propertyExpression)
        {
            // Until ReadConfig has completed once, _currentConfig is null and there is no
            // environment to refresh from, so reading is refused rather than answered with
            // defaults.
            if (!CanConfigBeQueriedForProperties())
            {
                throw new InvalidOperationException("Config not yet been ready, wait until properties can be read.");
            }

            // A stale config is re-read from the last environment before the value is taken, so
            // callers never need to refresh it themselves.
            if (HasConfigExpired())
            {
                UpdateConfig();
            }

            try
            {
                // The expression is compiled on every call; any exception it throws is logged and
                // the caller gets default(T), for example false for a bool flag.
                return propertyExpression.Compile().Invoke(_currentConfig);
            }
            catch (Exception e)
            {
                CalbedexLogger.LogError($"{nameof(GetProperty)} tried to read a config property, but failed and returned default ({default(T)}).", e);
            }

            return default(T);
        }

        /// <summary>
        /// Writes a config holding only the field initialisers (EnableSDS true, everything else
        /// false or zero) into the directory outputPath, replacing any file of the same name.
        /// </summary>
        public static bool GenerateConfigFile(string outputPath)
        {
            const string localConfigFileName = PLUGIN_CONFIG_FILENAME;

            try
            {
                // outputPath is used as a directory when the file path is built, yet only its
                // parent is created here, so outputPath itself must already exist or the write
                // fails and false is returned.
                string outputDirectory = Path.GetDirectoryName(outputPath);
                if (!Directory.Exists(outputDirectory))
                {
                    Directory.CreateDirectory(outputDirectory);
                }

                var fullConfigPath = Path.Combine(outputPath, localConfigFileName);
                XmlSerialiserHelper serialiser = new XmlSerialiserHelper();
                PluginConfig config = new PluginConfig();
                XElement configXml = serialiser.SerialiseToXml(config, null);
                
                using (FileStream writer = new FileStream(fullConfigPath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    configXml.Save(writer);
                }

                return true;
            }
            catch (Exception e)
            {
                CalbedexLogger.LogError("Failed to generate config file at " + outputPath + ": " + e.Message, e);
            }

            return false;
        }
        /// <summary>
        /// Updates the config from the last run environment
        /// </summary>
        private static void UpdateConfig()
        {
            ReadConfig(_lastEnvironment);
        }

        /// <summary>
        /// Reads the config from the specified environment
        /// </summary>
        public static void ReadConfig(Environment environment)
        {
            CalbedexLogger.LogInfo($"Plugin loading config for environment: {environment}");

            // The old instance is dropped first, so fields absent from the file keep their
            // initialiser values instead of values from the previous read.
            _currentConfig = new PluginConfig();

            // The local file must exist before any download, because a failed or empty download
            // leaves this file as the one LoadConfig reads.
            EnsureLocalConfigExistsOnPath();

            // Local and LocalDev skip the cloud and rely only on the file on disk.
            if (environment != Environment.Local && environment != Environment.LocalDev)
            {
                DownloadLatestConfigFromAws(environment);
            }

            LoadConfig();
            
            // Recorded even when the download or load failed, so a failure is not retried until a
            // day has passed.
            _lastUpdated = DateTime.Now;
            _lastEnvironment = environment;
            // Set last, after _currentConfig has been filled, so GetProperty never sees a
            // half-built config.
            _hasEnvironmentBeenSet = true;
        }

        private static string GetConfigFilePath()
        {
            return Path.Combine(PathHelper.GetPluginPath(), PLUGIN_CONFIG_FILENAME);
        }

        private static void DownloadLatestConfigFromAws(Environment environment)
        {
            string shardUrl = "";
            using (HttpClient client = new HttpClient())
            {
                try
                {
                    // For example, an environment value named Production gives
                    // "production_PluginsConfig-v2.xml".
                    var configFileName = $"{environment.ToString().ToLowerInvariant()}_{PLUGIN_CONFIG_FILENAME}";
                    string internalCloudBase = $"{BasicDiscoveryClient.CloudBaseUrl}/cloud";
                    shardUrl = Path.Combine(internalCloudBase, Path.Combine("plugin-config", configFileName));
                    // Blocking on Result keeps this method synchronous; any failure is logged and
                    // the existing local file is left in place.
                    HttpResponseMessage response = client.GetAsync(shardUrl).Result;
                    response.EnsureSuccessStatusCode();

                    // An empty body would otherwise truncate the local file to nothing, so it is
                    // rejected before the file is opened.
                    if (response.Content.Headers.ContentLength == 0)
                    {
                        CalbedexLogger.LogError($"Attempted to download latest plugin config from {shardUrl} but the file did not have any content");
                        return;
                    }

                    var configPath = GetConfigFilePath();

                    using (var contentStream = response.Content.ReadAsStreamAsync().Result)
                    {
                        // FileMode.Create overwrites the local file in place, so later loads read
                        // the downloaded version.
                        using (var fileWriter = new FileStream(configPath, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            contentStream.CopyTo(fileWriter);
                        }
                    }

                    CalbedexLogger.LogInfo("Successfully downloaded latest config from AWS S3");
                }
                catch (HttpRequestException e)
                {
                    CalbedexLogger.LogError("Failed to download config from AWS server", e);
                }
                catch (Exception overallExc)
                {
                    CalbedexLogger.LogError($"Failed to download config from AWS server", overallExc);
                }
            }
        }

        /// <summary>
        /// Ensures a local plugin's config file exists in the plugin path
        /// </summary>
        private static void EnsureLocalConfigExistsOnPath()
        {
            string configPath = PathHelper.GetPluginPath();
            

            // GenerateConfigFile is only called when the file is missing; the short-circuit keeps
            // an existing file from being overwritten with defaults.
            if (!File.Exists(GetConfigFilePath()) && !GenerateConfigFile(configPath))
            {
                CalbedexLogger.LogError("Calbedex Plugins:Failed to locate or upload a valid config file");
            }
        }

        /// <summary>
        /// Reads the current (as-deployed) config
        /// </summary>
        private static void LoadConfig()
        {
            try
            {
                string configFilePath = GetConfigFilePath();
                XmlSerialiserHelper xmlSerialiser = new XmlSerialiserHelper();
                using (Stream readerStream = new FileStream(configFilePath, FileMode.Open, FileAccess.Read))
                {
                    var xDocument = XDocument.Load(readerStream);
                    // Values from the file are written onto the fresh instance created in
                    // ReadConfig.
                    xmlSerialiser.DeserialiseFromXml(xDocument.Root, _currentConfig, null);
                }

                string serialisedConfig = PathHelper.Serialize(_currentConfig);
                CalbedexLogger.LogDebug("Present config loaded: " + serialisedConfig);
            }
            catch (Exception e)
            {
                CalbedexLogger.LogError("Error while trying to load Calbedex Plugin config: " + e.Message + ". Default config will be used.", e);
                // Any read or parse failure replaces the partly filled instance with a fresh one,
                // so every field falls back to its default rather than a mix.
                _currentConfig = new PluginConfig();
            }
        }

        /// <summary>
        /// Whether the plugin config can expire
        /// </summary>
        private static bool CanConfigExpire()
        {
            // We can't expire a local config
            return _lastEnvironment != Environment.Local;
        }

        /// <summary>
        /// Whether the config has expired
        /// </summary>
        private static bool HasConfigExpired()
        {
            DateTime now = DateTime.Now;
            DateTime oneDayAgo = now.AddDays(-1);
            // A config is refreshed only when it is more than one day old; LocalDev is not
            // excluded here, so it is re-read from disk daily.
            return CanConfigExpire() && _lastUpdated < oneDayAgo;
        }

        /// <summary>
        /// Whether the config can be queried for properties yet
        /// </summary>
        public static bool CanConfigBeQueriedForProperties()
        {
            return _hasEnvironmentBeenSet;
        }
    }
}
