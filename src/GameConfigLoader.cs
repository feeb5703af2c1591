using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class GameConfigLoader {
    const string LAST_CONFIG_VERSION_KEY = "GameConfigVersion";

    public GameConfigLoader(MonoBehaviour contextBehaviour) {
        this.contextBehaviour = contextBehaviour;
    }

    public static bool HasValidLocalConfig(out string dataFolder) {
        bool validConfig = false;
        string validConfigDataFolder = String.Empty;

        var configVersionFromApk = Configuration.Instance.gameConfigVersion;
        int lastConfigVersion = PersistenceManager.GetInt(LAST_CONFIG_VERSION_KEY, configVersionFromApk);
        
        if (lastConfigVersion > configVersionFromApk)
        {
            validConfigDataFolder = GetPersistentDataFolder(lastConfigVersion);

            if (Directory.Exists(validConfigDataFolder) 
                && File.Exists(validConfigDataFolder + "exp.bytes"))
            {
                validConfig = true;
            }
        }

        dataFolder = validConfigDataFolder;
        return validConfig;
    }

    public void Load()
    {
        var configFolder = Configuration.Instance.configServer;
        contextBehaviour.StartCoroutine(LoadConfig(configFolder, "game_config.json"));
    }

    ConfigData GetConfigDataForCurrentPlatform(string configVersionJson) {
        const string CONFIG_VERSION_KEY =
#if UNITY_IOS || UNITY_TVOS
                "iOSGameConfigVersion";
#else
                "AndroidGameConfigVersion";
#endif

        const string CONFIG_PATH_KEY =
#if UNITY_IOS || UNITY_TVOS
                "iOSGameConfigPath";
#else
                "AndroidGameConfigPath";
#endif

        ConfigData result = null;
        try {
            var configInfo = DataFromJson<Dictionary<string, string>>(configVersionJson);

            configVersion = int.Parse(configInfo[CONFIG_VERSION_KEY]);
            string configPath = configInfo[CONFIG_PATH_KEY];
            result = new ConfigData(configPath, configVersion);
        }
        catch (Exception e)
        {
            ReportError("Failed to read game config version from json" + e.Message);
        }

        return result;
    }

    static T DataFromJson<T>(string text) {
        var serializer = new JSONDataSerializer();
        return serializer.Deserialize<T>(text);
    }

    void ReportError(string errror) {
        Logger.LogError(errror);
        Analytic.SendEvent(errror);
    }

    int GetLastConfigVersion() {
        int appConfigVersion = Configuration.Instance.gameConfigVersion;
        return PersistenceManager.GetInt(LAST_CONFIG_VERSION_KEY, appConfigVersion);
    }

    IEnumerator LoadConfig(string configFolder, string configVersionsFileName) {

        if (Application.internetReachability == NetworkReachability.NotReachable) {
            yield break;
        }
        string configUrl = configFolder + configVersionsFileName;
        using (var www = new WWW(configUrl)) {
            yield return www;

            if (www.error == null) {

                ConfigData data = GetConfigDataForCurrentPlatform(www.text);

                if (data != null && data.ConfigVersion > GetLastConfigVersion()) {
                    string url = configFolder + data.ConfigPath;
                    yield return contextBehaviour.StartCoroutine(LoadZipFile(url, data.ConfigVersion));
                }
            } else {
                ReportError("Failed to load game config from url " + configUrl);
            }
        }
    }

    IEnumerator LoadZipFile(string configUrl, int version) {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            yield break;
        }
        using (var www = new WWW(configUrl)) {
            yield return www;

            if (www.error == null) {
                try {
                    WriteConfigFilesToPersistentDataPath(www.bytes, version);
                    SaveConfigVersion(version);
                } catch (Exception e) {
                    ReportError("Failed to read game config files from zip file " + e.Message);
                }

            } else {
                ReportError("Failed to load game config files from url " + configUrl);
            }
        }
    }

    private static string GetPersistentDataFolder(int version) {
        return string.Format("{0}/gc{1}/", Application.persistentDataPath, version);
    }

    void WriteConfigFilesToPersistentDataPath(byte[] gameConfigZip, int version) {
        var dataFolder = GetPersistentDataFolder(version);

        using (var inputStream = new MemoryStream(gameConfigZip)) {
            using (var zipInputStream = new ZipInputStream(inputStream)) {
                var entry = zipInputStream.GetNextEntry();
                while (entry != null) {
                    if (entry.IsFile) {
                        var fileName = entry.Name;
                        
                        var fullFileName = Path.Combine(dataFolder, fileName);
                        if (!IsInsideFolder(dataFolder, fullFileName)) {
                            ReportError("Skipped game config entry outside data folder " + fileName);
                            entry = zipInputStream.GetNextEntry();
                            continue;
                        }
                        var fullDir = Path.GetDirectoryName(fullFileName);
                        if (!string.IsNullOrEmpty(fullDir)) {
                            Directory.CreateDirectory(fullDir);
                        }

                        byte[] data = StreamUtils.GetBytesFromStream(zipInputStream);
                        File.WriteAllBytes(fullFileName, data);
                    }
                    entry = zipInputStream.GetNextEntry();
                }
            }
        }
    }

    private static bool IsInsideFolder(string folder, string path) {
        string root = Path.GetFullPath(folder);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString())) {
            root += Path.DirectorySeparatorChar;
        }
        return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
    }

    void SaveConfigVersion(int version) {
        PersistenceManager.SetInt(LAST_CONFIG_VERSION_KEY, version);
        PersistenceManager.Save();
    }

    readonly MonoBehaviour contextBehaviour;
    int configVersion;

    class ConfigData {
        public string ConfigPath { get; private set; }

        public ConfigData(string configPath, int configVersion) {
            ConfigPath = configPath;
            ConfigVersion = configVersion;
        }

        public int ConfigVersion { get; private set; }
    }
}
