// Stand-in for the MasterAudio plug-in: sound groups and playlists by name; keeps volumes and what plays.
using System.Collections.Generic;

namespace DarkTonic.MasterAudio
{
	public static class MasterAudio
	{
		/// <summary>Sound groups started and not yet stopped or faded out, in start order.</summary>
		public static readonly List<string> PlayingSounds = new List<string>();

		/// <summary>Playlist playing now, or null.</summary>
		public static string CurrentPlaylist;

		/// <summary>Target of the last playlist fade.</summary>
		public static float PlaylistVolume = 1f;

		public static float MasterVolumeLevel = 1f;

		public static float PlaylistMasterVolume = 1f;

		public static bool PlaySoundAndForget(string sType)
		{
			PlayingSounds.Add(sType);
			return true;
		}

		public static void StopAllOfSound(string sType)
		{
			PlayingSounds.RemoveAll(s => s == sType);
		}

		public static void FadeOutAllOfSound(string sType, float fadeTime)
		{
			StopAllOfSound(sType);
		}

		public static void StartPlaylist(string playlistName)
		{
			CurrentPlaylist = playlistName;
		}

		public static void StopAllPlaylists()
		{
			CurrentPlaylist = null;
		}

		public static void FadePlaylistToVolume(float targetVolume, float fadeTime)
		{
			PlaylistVolume = targetVolume;
		}

		/// <summary>Host side: forget every sound, playlist and volume.</summary>
		public static void Reset()
		{
			PlayingSounds.Clear();
			CurrentPlaylist = null;
			PlaylistVolume = MasterVolumeLevel = PlaylistMasterVolume = 1f;
		}
	}
}
