/*
 * Holds one sync game's id, name and image URLs, plus the textures loaded from them. Load starts a
 * coroutine on the given behaviour that downloads the icon and then the splash. Each falls back to
 * a default texture when the URL is missing or the request fails. Dispose stops that coroutine and
 * frees both requests.
 */
using System;
using System.Collections;
using UnityEngine;

public class SyncGameInfo : IDisposable
{
   
    public string id;
    public string icon;
    public string name;
    public string splash;
    public Texture2D splashTexture;
    public Texture2D texture;
    private WWW iconWWW;
    private IEnumerator loadCoroutine;
    private WWW splashWWW;

    /// <summary>
    /// Set by Load. Dispose uses it only when a load coroutine exists, so Dispose needs no prior
    /// Load.
    /// </summary>
    private MonoBehaviour contextBehaviour;

    #region IDisposable
    public void Dispose()
    {
        if (loadCoroutine != null)
        {
            contextBehaviour.StopCoroutine(loadCoroutine);
        }
        if (iconWWW != null)
        {
            iconWWW.Dispose();
        }
        if (splashWWW != null)
        {
            splashWWW.Dispose();
        }
    }
    #endregion IDisposable

    public void Load(MonoBehaviour behaviour, Texture2D defaultTexture, Texture2D defaultSplash)
    {
        contextBehaviour = behaviour;
        // The enumerator is kept so Dispose can stop it.
        loadCoroutine = LoadIconAndSplash(defaultTexture, defaultSplash);
        contextBehaviour.StartCoroutine(loadCoroutine);
    }

    private IEnumerator LoadIcon(Texture2D defaultTexture)
    {
    
        // A texture that is already set, as in the default info, skips the download entirely.
        if (texture == null)
        {
            if (!string.IsNullOrEmpty(icon))
            {
                iconWWW = new WWW(icon);
                // Yielding the WWW suspends the coroutine until the request completes; a null
                // error means success.
                yield return iconWWW;

                if (iconWWW.error == null)
                {
                    texture = iconWWW.texture;
                }
                else
                {
                    texture = defaultTexture;
                    Analytic.SendEvent("Failed to load icon", 116);
                }
            }
            else
            {
                texture = defaultTexture;
                Analytic.SendEvent("Icon is null or empty", 115);
            }
        }
        Logger.Log("Icon preload has been finished", Logger.LogSubsystem.ADVERTIZER);
    }

    private IEnumerator LoadSplash(Texture2D defaultSplash)
    {
        // Mirrors LoadIcon, but reports both an empty URL and a failed request with the same
        // analytics event.
        if (splashTexture == null)
        {
            if (!string.IsNullOrEmpty(splash))
            {
                splashWWW = new WWW(splash);
                yield return splashWWW;

                if (splashWWW.error == null)
                {
                    splashTexture = splashWWW.texture;
                }
                else
                {
                    splashTexture = defaultSplash;
                    Logger.Log("Set default splash", Logger.LogSubsystem.ADVERTIZER);
                    Analytic.SendEvent("Failed to load splash", 121);
                }
            }
            else
            {
                splashTexture = defaultSplash;
                Logger.Log("Set default splash", Logger.LogSubsystem.ADVERTIZER);
                Analytic.SendEvent("Failed to load splash", 121);
            }
        }
        Logger.Log("Splash preload has been finished", Logger.LogSubsystem.ADVERTIZER);
    }

    private IEnumerator LoadIconAndSplash(Texture2D defaultTexture, Texture2D defaultSplash)
    {
        // Yielding a started coroutine waits for it to finish, so the splash request starts only
        // after the icon request ends.
        yield return contextBehaviour.StartCoroutine(LoadIcon(defaultTexture));
        yield return contextBehaviour.StartCoroutine(LoadSplash(defaultSplash));
        Logger.Log("Preload finished", Logger.LogSubsystem.ADVERTIZER);
    }
}
