/*
 * Represents a bundle whose Path is a format pattern that is filled with the chosen language.
 * SetLanguage must run before GetBundlePath, which otherwise throws; that includes ToString, which
 * calls it.
 */
using System;

namespace Assets.Scripts.Controllers.AssetBundles
{
    [Serializable]
    public class LocalizationAssetBundleData : AssetBundleData
    {
        private string localizedAssetPath;

        public LocalizationAssetBundleData()
        {
        }
        /// <summary>
        /// Языки, что поддерживает ассет бандл
        /// </summary>
        public string Languages { get; set; }

        public string CurrentLanguage { get; private set; }

        public void SetLanguage(string language)
        {
            CurrentLanguage = language;
            // With Path loc/{0}/ui and language ru, the bundle path becomes loc/ru/ui.
            localizedAssetPath = string.Format(Path, language);
        }

        public override string GetBundlePath()
        {
            if (string.IsNullOrEmpty(localizedAssetPath))
            {
                throw new InvalidOperationException("Current language is not set to localization asset bundle");
            }
            return localizedAssetPath;
        }

        public bool IsSupportLanguage(string language)
        {
            // Substring test on the Languages text, so a Languages value of en,ru supports ru.
            return Languages.Contains(language);
        }
    }
}
