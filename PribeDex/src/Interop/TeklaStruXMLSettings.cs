/*
 * Keeps the user's add-in settings and stores them as indented XML under the roaming
 * application-data folder. Load reads the file with a DataContractSerializer. If the file is
 * missing or cannot be read, Load returns a fresh default object, so callers always get an
 * instance. Save writes the current instance to the same path, creating the folder first, and
 * returns a bool for success instead of throwing.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Windows;
using System.Xml;

namespace PribeDex.Interop
{
    /// <summary>
    /// The contract name makes the XML root element Settings, and Load and Save depend on this
    /// through the same serializer type.
    /// </summary>
    [DataContract(Name = "Settings")]
    public class TeklaStruXMLSettings
    {
        [DataMember(Name = "SelectedStandard", IsRequired = false)]
        public string SelectedStandard { get; set; }

        [DataMember(Name = "SaveGrids", IsRequired = false)]
        public bool SaveGrids
        {
            get => this.saveGrids;
            set => this.saveGrids = value;
        }

        /// <summary>
        /// Objects built with new start with grid saving turned on, while a loaded object takes the
        /// value held in the file.
        /// </summary>
        private bool saveGrids = true;
        
        private static readonly string settingsFileName = "Settings";
        private static readonly string settingsDirectory = @"PribeDex\TeklaStruXML";

        /// <summary>
        /// Where the settings file is/will be located
        /// </summary>
        private static string SettingsFilePath
        {
            /*
             * Ex: [DOC]:\Users\[USER]\AppData\Roaming\PribeDex\TeklaStruXML\Settings
             */
            get
            {
                var appDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                // Both path properties are rebuilt on each access from the current user's roaming
                // folder, so Load and Save agree on the location.
                return $"{appDataPath}\\{settingsDirectory}\\{settingsFileName}";
            }
        }
        /// <summary>
        /// Where the program files such as settings and warning messages are stored.
        /// </summary>
        private static string SettingsFolder
        {
            /*
             * Ex: [DOC]:\Users\[USER]\AppData\Roaming\PribeDex\TeklaStruXML
             */
            get
            {
                var appDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                return $"{appDataPath}\\{settingsDirectory}";
            }
        }

        /// <summary>
        /// Loads the settings from the settins-file, or returns a new object if not possible
        /// </summary>
        /// <returns></returns>
        public static TeklaStruXMLSettings Load()
        {
            TeklaStruXMLSettings settings = null;
            try
            {
                var settingsFilePath = SettingsFilePath;
                if (File.Exists(settingsFilePath))
                {
                    using (var reader = XmlReader.Create(settingsFilePath))
                    {
                        var ser = new DataContractSerializer(typeof(TeklaStruXMLSettings));
                        settings = ser.ReadObject(reader) as TeklaStruXMLSettings;
                    }
                }
            }
            catch {}
            
            if (settings == null)
            {
                settings = new TeklaStruXMLSettings();
                
            }
            return settings;
        }

        /// <summary>
        /// Serializes the settings
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            try
            {
                var dir = SettingsFolder;
                if (!Directory.Exists(dir))
                {
                    // CreateDirectory also creates a missing parent folder, so both levels appear
                    // on the first save.
                    Directory.CreateDirectory(dir);
                }

                var writerSettings = new XmlWriterSettings { Indent = true };
                using (var writer = XmlWriter.Create(SettingsFilePath, writerSettings))
                {
                    var ser = new DataContractSerializer(typeof(TeklaStruXMLSettings));
                    ser.WriteObject(writer, this);
                }
                return true;
            }
            catch {}
            return false;
        }
    }
}
