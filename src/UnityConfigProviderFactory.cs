/*
 * UpdateConfig starts GameConfigLoader's background download of any newer config. CreateProvider
 * reads from the downloaded folder only when HasValidLocalConfig finds a saved version newer than
 * the app's, with exp.bytes present. Otherwise it uses the built-in Resources configs.
 */
using UnityEngine;
using GameLogic;

public class UnityConfigProviderFactory {

	public void UpdateConfig(MonoBehaviour contextBehaviour) {
        var confLoader = new GameConfigLoader(contextBehaviour);
        confLoader.Load();
    }

    public IIOService CreateProvider() {
        IIOService provider;
        string dataFolder;

        if (GameConfigLoader.HasValidLocalConfig(out dataFolder))
        {
            provider = new FileBasedConfigProfider(dataFolder);
        }
        else
        {
            provider = new ResourcesConfigProfider();
        }

        return provider;
    }
}
