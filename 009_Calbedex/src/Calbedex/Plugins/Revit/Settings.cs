/*
 * Holds the plugin's export options as one lazily created, process-wide instance loaded from XML.
 * On the first GetInstance, reflection picks a subclass of Settings from the executing assembly if
 * there is one and constructs it as the defaults. Those defaults are then replaced by the
 * deserialized per-user file in the roaming application data folder, or else by the config file
 * beside the assembly. Save writes only to the per-user file.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;

namespace Calbedex.Plugins.Revit
{
    public class Settings
    {
        public bool WriteUnknownInstances = true;
        public bool WriteRFA;
        public bool WriteDC3 = true;
        public bool RfaHttpService;
        public bool ExternalRFA = true;
        public string tempDir;


        public bool AllowTwoSidedPolygons = true;
        /// <summary>
        /// Null until GetInstance loads it or SetInstance sets it; GetInstance tries loading again
        /// while it stays null.
        /// </summary>
        private static Settings iGlue;

        protected Settings()
        {
        }

        public static Settings GetInstance()
        {
            if (iGlue == null)
                iGlue = GetSettings();

            return iGlue;
        }

        public static void SetInstance(Settings settings)
        {
            iGlue = settings;
        }

        /// <summary>
        /// Returns a folder named Calbedex beside the assembly: C:\Plugins\X.dll gives
        /// C:\Plugins\Calbedex.
        /// </summary>
        public static string GetSettingsFilePath()
        {
            var date_glue_path = System.IO.Path.Combine(
                        System.IO.Path.GetDirectoryName(GetConfigFilePath()),
                        "Calbedex");
            return date_glue_path;
        }

        protected static string GetConfigFilePath()
        {
            // Changing the extension turns X.dll into X.settings.cfg in the same folder.
            return Path.ChangeExtension(Assembly.GetExecutingAssembly().Location, "settings.cfg");
        }

        protected static string GetUserSettingsFilePath()
        {
            var name = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
            // Only the text before the first hyphen is kept, so Plugin-A.dll and Plugin-B.dll
            // share AppData\PluginSettings.cfg.
            if (name.Contains("-"))
            {
                name = name.Split(new char[] { '-' })[0];
            }
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), name + "Settings.cfg");
        }

        private static Settings GetSettings()
        {
            try
            {
                var type = GetConcreteSettingsType();
                Settings instance = type.GetConstructor(new Type[0]).Invoke(new object[0]) as Settings;


                // The per-user file wins whenever it exists; the config file beside the assembly
                // is the fallback.
                string path = (File.Exists(GetUserSettingsFilePath()) ?
                    GetUserSettingsFilePath() : GetConfigFilePath());

                string fullpath = path;

                if (File.Exists(fullpath))
                {
                    try
                    {
                        var serializer = new XmlSerializer(type);
                        using (var reader = new StreamReader(fullpath))
                        {
                            // An empty file leaves the newly constructed defaults in place, as a
                            // missing file or failed deserialization does.
                            if (reader != null && !reader.EndOfStream)
                            {
                                var res = serializer.Deserialize(reader) as Settings;
                                reader.Close();
                                if (res != null)
                                {
                                    return res;
                                }
                            }
                        }
                    }
                    catch (Exception )
                    {
                    }
                }

                return instance;
            }
            catch
            {
                // Any failure to find or build the settings type yields null, which GetInstance
                // treats as not yet loaded.
                return null;
            }
        }

        /// <summary>
        /// Starts from Settings and switches to each subclass found, so the last one in the
        /// assembly's type order wins. The type is assigned before its constructor is tried, so a
        /// throwing constructor does not stop it from being chosen.
        /// </summary>
        private static Type GetConcreteSettingsType()
        {
            var t = typeof(Settings);
            Type t2 = null;
            foreach (var type in GetLoadableTypes(Assembly.GetExecutingAssembly()))
            {
                t2 = type;
                try
                {
                    if (t2.IsSubclassOf(typeof(Settings)) && t2 != typeof(Settings))
                    {
                        t = t2;
                        t2.GetConstructor(new Type[0]).Invoke(new object[0]);
                    }
                }
                catch (Exception)
                {
                }
            }
            return t;
        }

        /// <summary>
        /// Gets the types for the primary assembly
        /// </summary>
        /// <param name="asm">The .net assembly to load</param>
        /// <returns>A list of types found in the assembly</returns>
        private static IEnumerable<Type> GetLoadableTypes(Assembly asm)
        {
            try
            {
                return asm.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // When some types fail to load, the ones that did load are still returned.
                return e.Types.Where(t => t != null);
            }
        }

        public void Save()
        {
            try
            {
                // Serializes with the runtime type so subclass fields are written; any I/O or
                // serialization error is ignored.
                TextWriter textWriter = new StreamWriter(GetUserSettingsFilePath());
                var serializer = new XmlSerializer(GetType());
                serializer.Serialize(textWriter, this);
                textWriter.Close();
            }
            catch
            {
            }
        }



        /// <summary>
        /// Compares every instance field, public or not, of the concrete settings type between the
        /// two objects and stops at the first difference.
        /// </summary>
        private bool AreClassVariablesEquals(Settings testMe, Settings mainInstance)
        {
            var type = GetConcreteSettingsType();
            foreach (var field in GetSettingsFields(type))
            {
                string name = field.Name;
                if (!AreFieldsEqual(type, testMe, name, field.GetValue(mainInstance))) return false;
            }
            return true;
        }

        private static System.Reflection.FieldInfo[] GetSettingsFields(Type type)
        {
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }


        /// <summary>
        /// Finds the field by name and counts both values null or Equals as a match; a name that no
        /// field has counts as unequal.
        /// </summary>
        private bool AreFieldsEqual(Type type, Settings currentSetting, string fieldName, object value)
        {
            string name = null;
            foreach (var field in GetSettingsFields(type))
            {
                string fieldname = field.Name;
                name = fieldname;
                var refval = field.GetValue(currentSetting);
                if (name == fieldName)
                {
                    if (refval == value || ((refval != null) && refval.Equals(value)))
                        return true;
                }
            }
            return false;
        }

    }
}
