/*
 * Reads and writes one SettingsSerializable as XML in a named file under the persistent data path.
 * Load also applies what it reads through the settings controller singleton, while LoadSettings
 * and GetSettings only return it, giving a default struct when the file is missing.
 */
using System.IO;
using System.Xml.Serialization;
using GALMEZA.Portable.Singletons;
using System.IO.Compression;
using UnityEngine;

public class SettingsSerrializer
{
    private string _filename;


    /// <summary>
    /// Full file path, rebuilt on each access from the persistent data folder and the name passed
    /// to the constructor.
    /// </summary>
    private string Path => Application.persistentDataPath + System.IO.Path.DirectorySeparatorChar + _filename;


    public SettingsSerrializer(string filename)
    {
        _filename = filename;
    }

    public void Save(SettingsSerializable seriatlSettings)
    {
        Debug.Log("[SaveLoadSetting] Serialization..." + seriatlSettings.ToString());
        XmlSerializer oSerializer = new XmlSerializer(typeof(SettingsSerializable));
        // FileMode.Create replaces any existing file, so each save overwrites the previous
        // settings.
        FileStream oFileStream = new FileStream(Path, FileMode.Create);
        oSerializer.Serialize(oFileStream, seriatlSettings);
        oFileStream.Close();
    }
        
    public bool IsExist()
    {
        return File.Exists(Path);
    }

    public SettingsSerializable LoadSettings()
    {
        XmlSerializer oSerializer = new XmlSerializer(typeof(SettingsSerializable));

        if (!File.Exists(Path))
        {
            // A missing file yields the default struct: false, zeros, and nothing applied.
            return new SettingsSerializable();
        }

        FileStream oFileStream = new FileStream(Path, FileMode.Open);
        SettingsSerializable settings = (SettingsSerializable) oSerializer.Deserialize(oFileStream);
        oFileStream.Close();
        return settings;
    }

    /// <summary>
    /// Returns false only when the file is missing; otherwise it applies the file's settings
    /// through SetupSettings before returning true.
    /// </summary>
    public bool Load()
    {
        if (!File.Exists(Path))
            return false;

        FileStream oFileStream = new FileStream(Path, FileMode.Open);
        XmlSerializer oSerializer = new XmlSerializer(typeof(SettingsSerializable));
        SettingsSerializable settings = (SettingsSerializable) oSerializer.Deserialize(oFileStream);
        SettingsController.Instance.SetupSettings(settings);
        Debug.Log("[SaveLoadSetting] Deserialization..." + settings);
        oFileStream.Close();
        return true;


    }

    public SettingsSerializable GetSettings()
    {
        XmlSerializer oSerializer = new XmlSerializer(typeof(SettingsSerializable));
        {
            if (!File.Exists(Path))
            {
                return new SettingsSerializable();
            }

            FileStream oFileStream = new FileStream(Path, FileMode.Open);
            SettingsSerializable settings = (SettingsSerializable) oSerializer.Deserialize(oFileStream);
            oFileStream.Close();
            return settings;
        }
    }
}
