/*
 * Holds the app's boolean options in one XML file in isolated storage, so the foreground app and
 * the scheduled agent read the same values. Save writes the whole object with
 * DataContractSerializer, and Load reads it back the same way. Both default to
 * settingsworkaround.xml. Both swallow every exception: a failed save leaves no sign, and a failed
 * load returns null.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization;

namespace ScheduledTaskAgent
{
    public class SettingsWorkaround
    {
        public const string SettingsPath = "settingsworkaround.xml";
        
        // properties need to be read in both the scheduler and the foreground we only need one shared settings file..
        public bool UseLocation { get; set; }
        public bool UseTileUpdater { get; set; }
        public bool HideOnRefresh { get; set; }
        public bool HideOnStartup { get; set; }
        public bool BackupNightly { get; set; }

        // create methods to load from disk
        public void Save()
        {
            Save(SettingsPath);
        }
        public void Save(string filename)
        {
            try
            {
                using (IsolatedStorageFile savestore = IsolatedStorageFile.GetUserStoreForApplication())
                {

                    // FileMode.Create replaces any existing file, so each save rewrites the full
                    // set of flags rather than merging with earlier values.
                    using (IsolatedStorageFileStream outstream = savestore.OpenFile(filename, System.IO.FileMode.Create))
                    {
                        DataContractSerializer ser = new DataContractSerializer(typeof(SettingsWorkaround));
                        ser.WriteObject(outstream, this);
                    }
                }

            }
            catch (Exception)
            {
            }
        }

        public static SettingsWorkaround Load()
        {
            return Load(SettingsPath);
        }
        public static SettingsWorkaround Load(string filename)
        {
            // Stays null when the file is absent, when opening or reading throws, or when the
            // content doesn't deserialize to a SettingsWorkaround, so callers must handle null.
            SettingsWorkaround settings = null;
            try
            {
                using (IsolatedStorageFile savestore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (savestore.FileExists(filename))
                    {
                        using (IsolatedStorageFileStream instream = savestore.OpenFile(filename, System.IO.FileMode.Open))
                        {
                            DataContractSerializer ser = new DataContractSerializer(typeof(SettingsWorkaround));
                            settings = ser.ReadObject(instream) as SettingsWorkaround;

                        }
                    }
                }
            }
            catch(Exception)
            {
            }

            return settings;
        }
    }
}
