using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The engine's host part: registers the scenes, starts the game at its Start scene, prints each
/// scene load and the game's log, and carries out the typed commands (see README).
/// </summary>
public class GamePlayer
{
    private readonly TextWriter output;
    private string scene = "";

    public GamePlayer(TextWriter output)
    {
        this.output = output;
        EngineHost.Log = output;
    }

    /// <summary>Builds the Start scene and runs until the first lobby or game has loaded and the offers have their tags.</summary>
    public void Boot()
    {
        StartScenes.Register();
        Minigames.Register();
        SlotScene.Register();
        AdTestScene.Register();
        // The offer views ship as a bundle folder (src/Resources/Bundles/offers), read through a file URL.
        Configuration.Instance.assetBundlesServer = new Uri(Path.Combine(EngineHost.ResourcesRoot, "Bundles") + "/").AbsoluteUri;
        Application.LoadLevel("Start");
        for (float waited = 0; waited < 120 && !EngineHost.QuitRequested; waited += EngineHost.FrameDuration)
        {
            Frame();
            ScenesManager scenes = ScenesManager.Instance;
            if (scenes != null && !scenes.IsLoading && (scenes.IsLobby || scenes.IsGame))
            {
                if (Offers.OffersManager.Instance.Initialized)
                {
                    break;
                }
                // The tags wait for the config server's answer, which comes in real time.
                System.Threading.Thread.Sleep(1);
            }
        }
    }

    public void Frame()
    {
        EngineHost.Frame();
        if (Application.loadedLevelName != scene)
        {
            scene = Application.loadedLevelName;
            output.WriteLine("Scene: " + scene);
        }
    }

    public void Run(float seconds)
    {
        for (float t = 0; t < seconds - 1e-4f && !EngineHost.QuitRequested; t += EngineHost.FrameDuration)
        {
            Frame();
        }
    }

    /// <summary>Carries out one command line; false once the game has quit.</summary>
    public bool Command(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                Run(float.Parse(argument, CultureInfo.InvariantCulture));
                break;
            case "tap":
                Tap(argument);
                break;
            case "key":
                EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), argument, true));
                Frame();
                break;
            case "pause":
                EngineHost.Pause();
                Frame();
                break;
            case "resume":
                EngineHost.Resume();
                Frame();
                break;
            case "swipe":
                // The first of that name that a finger can select.
                FingerGestures.Swipe(SceneKit.Find(argument, FingerGestures.Selectable));
                Frame();
                break;
            case "drop":
                if (CoinManager.Instance != null)
                {
                    CoinManager.Instance.Drop(Vector3.up);
                }
                Frame();
                break;
            case "scene":
                Application.LoadLevel(argument);
                Frame();
                Frame();
                break;
            case "show":
                output.Write(Show());
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                output.WriteLine("Unknown command: " + words[0]);
                break;
        }
        return !EngineHost.QuitRequested;
    }

    private void Tap(string name)
    {
        GameObject target = SceneKit.Find(name);
        UIButton button = target != null ? target.GetComponent<UIButton>() : null;
        if (button == null || !button.Tap())
        {
            output.WriteLine("No active button " + name);
        }
        Frame();
    }

    /// <summary>The scene, the active labels and textures and, in a game, its state.</summary>
    public string Show()
    {
        var text = new StringBuilder();
        text.AppendLine("Scene: " + Application.loadedLevelName);
        string game = SlotScene.Describe();
        if (game != null)
        {
            text.AppendLine(game);
        }
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
        {
            if (!string.IsNullOrEmpty(label.text))
            {
                text.AppendLine("  " + label.name + ": " + label.text);
            }
        }
        foreach (UITexture texture in UnityEngine.Object.FindObjectsOfType<UITexture>())
        {
            if (texture.mainTexture != null)
            {
                text.AppendLine("  " + texture.name + ": texture " + texture.mainTexture.width + "x" + texture.mainTexture.height);
            }
        }
        return text.ToString();
    }
}
