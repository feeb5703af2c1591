/*
 * Reads configs from disk by adding ".bytes" to the subfolder-prefixed path. For example, a folder
 * ".../gc7/" and the name "exp" give ".../gc7/exp.bytes". A missing file returns null, which the
 * base class reports.
 */
using System.IO;

public class FileBasedConfigProfider : ConfigProvider {
    public FileBasedConfigProfider(string folder)
        : base(folder) {
    }

    protected override MemoryStream GetConfig(string path) {
        string fullPath = path + ".bytes";
        MemoryStream stream;
        if (File.Exists(fullPath)) {
            var data = File.ReadAllBytes(fullPath);
            stream = new MemoryStream(data);
        } else {
            stream = null;
        }
        return stream;
    }
}
