/*
 * An abstract IIOService. Configs are read through the subclass's GetConfig, with the subfolder
 * prepended to each name. Profiles are read from and written to files under persistentDataPath.
 * When no profile file exists, reading falls back to a base64 string kept in PersistenceManager.
 */
using System;
using System.IO;
using UnityEngine;
using GameLogic;
using Debug = UnityEngine.Debug;

public abstract class ConfigProvider : IIOService {
    protected readonly string subfolder;
    protected string persistentFolder;

    protected ConfigProvider(string subfolder) {
        this.subfolder = subfolder;
        persistentFolder = Application.persistentDataPath + "/";
    }

    /// <summary>
    /// Same lookup as GetConfigByName, but a missing config is not reported to analytics.
    /// </summary>
    public MemoryStream GetDebugConfigByName(string name) {
        return GetConfig(subfolder + name);
    }

    /// <summary>
    /// A missing config sends an analytics event with code 110 and still returns null to the
    /// caller.
    /// </summary>
    public MemoryStream GetConfigByName(string name) {
        var ms = GetConfig(subfolder + name);
        if (ms == null) {
            Analytic.SendEvent("Failed to load configuration file", 110);
        }
        return ms;
    }

    public MemoryStream GetConfigByName(string path, string name) {
        var ms = GetConfig(subfolder + path + "/" + name);
        if (ms == null) {
            Analytic.SendEvent("Failed to load configuration file", 110);
        }
        return ms;
    }

    /// <summary>
    /// A missing or empty string yields null. A string that is not valid base64 makes
    /// Convert.FromBase64String throw.
    /// </summary>
    private MemoryStream GetProfileFromPersistenceManager(string sessionName) {
        string base64Profile = PersistenceManager.GetString(sessionName, null);
        if (!string.IsNullOrEmpty(base64Profile)) {
            var profile = System.Convert.FromBase64String(base64Profile);
            return new MemoryStream(profile);
        }
        return null;
    }

    /// <summary>
    /// The file takes priority over the persisted string.
    /// </summary>
    public MemoryStream GetProfile(string sessionName) {
        MemoryStream output;
        string path = persistentFolder + sessionName;
        if (File.Exists(path)) {
            var profile = File.ReadAllBytes(path);
            output = new MemoryStream(profile);
        } else {
            output = GetProfileFromPersistenceManager(sessionName);
        }
        return output;
    }

    /// <summary>
    /// Writes only the file. Once a profile has been saved, GetProfile reads the file rather than
    /// the persisted string.
    /// </summary>
    public void SaveProfile(MemoryStream fs, string sessionName) {
        var profile = fs.ToArray();
        string path = persistentFolder + sessionName;
        File.WriteAllBytes(path, profile);
    }

    protected abstract MemoryStream GetConfig(string path);
}
