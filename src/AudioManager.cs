/*
 * Holds the music and sound-effect on/off flags as a singleton. Each flag maps to a MasterAudio
 * volume of exactly 1 or 0. Start loads the saved flags, defaulting to on, without writing them
 * back. The public setters persist every change. The static PauseSound and RestoreSound mute
 * everything temporarily and later bring back the earlier flags.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

public class AudioManager : BaseGenericSingleton<AudioManager> {

    public const string MUSIC_KEY = "Music";
    public const string SFX_KEY = "SFX";

    /// <summary>
    /// Skips values that have not changed. A real change goes through SetMusic with save enabled,
    /// so toggling from the UI is persisted.
    /// </summary>
    public bool Music {
        get { return music; }
        set {
            if (music != value) {
                SetMusic(value, true);
            }
        }
    }

    public bool Sound {
        get { return sound; }
        set {
            if (sound != value) {
                SetSFX(value, true);
            }
        }
    }
    
    private bool music;
    private bool sound;

    protected void Start() {
        int musicState = PersistenceManager.GetInt(MUSIC_KEY, 1);
        SetMusic(musicState == 1, false);
		int sfxState = PersistenceManager.GetInt(SFX_KEY, 1);
		SetSFX(sfxState == 1, false);
    }

    /// <summary>
    /// Static pause state. The paused guard stops a second PauseSound from overwriting the
    /// remembered flags with the muted ones. RestoreSound goes through the public setters, so the
    /// restored values are also saved.
    /// </summary>
    private static bool paused;
    private static bool wasMusic;
    private static bool wasSound;

    public static void PauseSound() {
        var manager = Instance;
        if (manager != null && !paused) {
            paused = true;
            wasMusic = manager.Music;
            wasSound = manager.Sound;
            // The mute is not saved, so a launch after the app was killed while paused keeps the
            // player's settings.
            manager.SetMusic(false, false);
            manager.SetSFX(false, false);
        }
    }

    public static void RestoreSound() {
        var manager = Instance;
        if (manager != null && paused) {
            paused = false;
            manager.Music = wasMusic;
            manager.Sound = wasSound;
        }
    }

	/// <summary>
	/// Fades the playlist to silence over one second, starts the new playlist, then fades to half
	/// volume over one second.
	/// </summary>
	public static void ChangePlaylist(string playlist) {
		MasterAudio.FadePlaylistToVolume(0, 1f);
		MasterAudio.StartPlaylist(playlist);
		MasterAudio.FadePlaylistToVolume(0.5f, 1f);
	}

	public static void PlaySound(string key) {
		MasterAudio.PlaySoundAndForget(key);
	}

    public static void StopSound(string soundKey) {
        DarkTonic.MasterAudio.MasterAudio.StopAllOfSound(soundKey);
    }

    public void StopAllPlaylist() {
        DarkTonic.MasterAudio.MasterAudio.StopAllPlaylists();
    }

	private IEnumerator UpdateVolume(float time, bool music, bool sound) {
		yield return new WaitForSeconds(time);
		Music = music;
		Sound = sound;
	}

    /// <summary>
    /// The stored field is updated even when save is false. This is how PauseSound mutes without
    /// touching persisted settings.
    /// </summary>
    private void SetMusic(bool value, bool save) {
        int state = value ? 1 : 0;
        MasterAudio.PlaylistMasterVolume = state;
        if (save) {
            PersistenceManager.SetInt(MUSIC_KEY, state);
        }
        music = value;
    }

	private void SetSFX(bool value, bool save) {
        int state = value ? 1 : 0;
        MasterAudio.MasterVolumeLevel = state;
        if (save) {
            PersistenceManager.SetInt(SFX_KEY, state);
        }
        sound = value;
	}
}
