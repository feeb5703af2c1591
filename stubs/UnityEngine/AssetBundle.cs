// Stand-in for the Unity engine: AssetBundle (resource-like files in a folder or a zip; assets load as in Resources).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// Finds assets by file name without extension, ignoring case, in a folder or zip, parsing them
	/// as Resources does.
	/// </summary>
	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, string> files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

		internal AssetBundle(string folder)
		{
			foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
				files[Path.GetFileNameWithoutExtension(file)] = file;
		}

		AssetBundle() { }

		internal static AssetBundle FromZip(byte[] zip)
		{
			var bundle = new AssetBundle();
			try
			{
				using (var archive = new ZipArchive(new MemoryStream(zip)))
					foreach (var entry in archive.Entries)
						if (entry.Name != "")
							using (var stream = entry.Open())
							{
								var copy = new MemoryStream();
								stream.CopyTo(copy);
								bundle.files[Path.GetFileNameWithoutExtension(entry.Name)] = entry.Name;
								bundle.entries[entry.Name] = copy.ToArray();
							}
			}
			catch (InvalidDataException)
			{
				return null;
			}
			return bundle;
		}

		public Object LoadAsset(string name, Type type)
		{
			string file;
			if (!files.TryGetValue(Path.GetFileNameWithoutExtension(name), out file))
				return null;
			byte[] data;
			var asset = Resources.Parse(file, entries.TryGetValue(file, out data) ? data : File.ReadAllBytes(file), type);
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest(LoadAsset(name, type)); }

		/// <summary>
		/// Ignores its argument, so assets stay, unlike Unity's Unload(true).
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}
}
