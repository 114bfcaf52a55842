using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Reflection;

namespace Calbedex.Plugins.Revit
{
    /// <summary>
    /// Plug-in settings singleton. The instance is loaded from XML as the most derived Settings
    /// subclass in this assembly, so a subclass's fields are kept.
    /// </summary>
    public class Settings
    {
        // The name of the settings singleton class
        protected static Settings _instance;

        protected Settings()
        {
        }

        /// <summary>
        /// Provide the settings for the base (and derived) settings. 
        /// </summary>
        public static Settings Instance
        {
            get
            {
                // Lazy load on first access. A failed load returns null, so the next access tries
                // again.
                if (_instance == null)
                    _instance = LoadXml();
                return _instance;
            }
            set { _instance = value; }
        }

        public bool WriteRFA = false;
        public bool RfaHttpService = false; //this is old RFA conversion service
        public static string RFATemplateFile
        {
            get { return Path.Combine(Path.GetDirectoryName(BaseFile), "Family_Template_MM_upload.rft"); }
        }
        public string tempDir;
        public bool WriteUnknownInstances = true;
        public bool WriteDC3 = true;
        public bool ExternalRFA = true;
        public bool AllowTwoSidedPolygons = true;


        /// <summary>
        /// Xml file that contain default settings, will be stored in the same folders as the DLL
        /// </summary>
        protected static string BaseFile
        {
            get
            {
                return Path.ChangeExtension(Assembly.GetExecutingAssembly().Location, ".xml");
            }
        }

        /// <summary>
        /// Xml file that contain default settings, will be stored in ApplicationData folder
        /// </summary>
        protected static string CustomFile
        {
            get
            {
                // Any suffix after the first '-' is removed from the assembly name, so differently
                // suffixed builds of one assembly share a single user settings file.
                string fname = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
                if (fname.Contains("-"))
                    fname = fname.Split('-')[0];

                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), fname + ".xml");

                return folder;
            }
        }

        /// <summary>
        /// Provide the child instance with the highest level of custom implementation
        /// </summary>
        private static Settings LoadXml()
        {
            try
            {
                // The serializer has to be built for the derived type; otherwise fields of the
                // subclass would be dropped on load.
                Type earth = GetMostDerivedSettingsType();

                //Look for an custom file, otherwise load the base file
                Settings settings = earth.GetConstructor(new Type[0]).Invoke(new object[0]) as Settings;

                //If a settings file exists, override the settings and continue
                string file = (File.Exists(CustomFile)) ? CustomFile : BaseFile;

                if (File.Exists(file))
                {
                    try
                    {
                        Settings setting;
                        XmlSerializer xsd = new XmlSerializer(earth);

                        using (StreamReader fileReader = new StreamReader(file))
                        {
                            // An empty file, a parse error or a null result all fall back to a
                            // default-constructed instance.
                            if (fileReader != null && !fileReader.EndOfStream)
                            {
                                setting = xsd.Deserialize(fileReader) as Settings;

                                fileReader.Close();

                                if (setting != null)
                                    return setting;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                return settings;
            }
            catch
            {
                //An error occured while loading the settings
                return null;
            }
        }

        /// <summary>
        /// Look at the DLL for classes that inherit from Settings and provide the one with the highest level of custom implementation
        /// </summary>
        private static Type GetMostDerivedSettingsType()
        {
            //This ensures that the class with highest implementation will be loaded. This is not really a recommended method and how to do this correctly needs to be recovered.
            Type earth = typeof(Settings);
            // If several subclasses exist, the last one enumerated wins. Types whose constructor
            // throws are still chosen, because earth is assigned before the constructor is called.
            foreach (Type satellite in GetTypesSafely(Assembly.GetExecutingAssembly()))
            {
                try
                {
                    if (satellite.IsSubclassOf(typeof(Settings)) && satellite != typeof(Settings))
                    {
                        earth = satellite;
                        satellite.GetConstructor(new Type[0]).Invoke(new object[0]);
                    }
                }
                catch (Exception)
                {
                    //Either the submitted type is not a subclass of Settings or it is settings
                    //continue to iterate
                }
            }

            return earth;
        }

        /// <summary>
        /// When some types fail to load, the types that did load are still used.
        /// </summary>
        private static IEnumerable<Type> GetTypesSafely(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }

        /// <summary>
        /// Save the settings
        /// </summary>
        public void Save()
        {
            TextWriter fileWriter = null;
            try
            {
                // Always writes to the user file in ApplicationData, never to the defaults next to
                // the DLL. Failures are swallowed, so a failed save gives no sign.
                fileWriter = new StreamWriter(CustomFile);
                XmlSerializer xsd = new XmlSerializer(GetType());
                xsd.Serialize(fileWriter, this);

                fileWriter.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Checks if a settings object is equal to the calling settings object
        /// </summary>
        /// <param name="s1">First settings object</param>
        /// <param name="s2">Second settings object</param>
        /// <returns>True if all members are equal, false otherwise</returns>
        private bool Comparesettings(Settings s1, Settings s2)
        {
            Type type = GetMostDerivedSettingsType();

            // Iterate for every member of this class
            foreach (var m in GetInstanceFields(type))
            {
                // if the members are not the same, return false
                string mName = m.Name;
                // The value is read from s2 and matched by name against s1. Example: WriteDC3 true
                // on both sides counts as equal.
                object value = m.GetValue(s2);

                if (!CompareMember(type, s1, mName, value))
                    return false;
            }

            return true;
        }

        private static FieldInfo[] GetInstanceFields(Type type)
        {
            return type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        }

        /// <summary>
        /// Checks if a member of a settings object has the given value
        /// </summary>
        /// <param name="type">Type whose fields are inspected</param>
        /// <param name="s1">Settings object</param>
        /// <param name="memberName">Name of the member</param>
        /// <param name="memberValue">Value to compare with</param>
        /// <returns>True if the member is equal to the value, false otherwise</returns>
        private bool CompareMember(Type type, Settings s1, string memberName, object memberValue)
        {
            // Iterate for every member of this class
            foreach (var m in GetInstanceFields(type))
            {
                string mName = m.Name;
                if (mName == memberName)
                {
                    object mValue = m.GetValue(s1);
                    // Reference equality first covers two nulls; after that Equals is used, so
                    // boxed values compare by value.
                    if (mValue == memberValue || mValue != null && mValue.Equals(memberValue))
                        return true;
                    else
                        return false;
                }
            }
            return false;
        }
    }
}
