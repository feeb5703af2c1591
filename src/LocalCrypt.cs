using System.IO;
using System.Text;

/// <summary>
/// Reversible in-place encoding of the stored hybrid profile: each byte is XORed with a fixed key,
/// so crypt and decrypt are the same step and the length never changes.
/// </summary>
public static class LocalCrypt
{
    private static readonly byte[] Key = Encoding.UTF8.GetBytes("hybrid-profile");

    public static void crypt(MemoryStream stream)
    {
        byte[] data = stream.ToArray();
        for (int i = 0; i < data.Length; i++)
        {
            data[i] ^= Key[i % Key.Length];
        }
        stream.Position = 0;
        stream.Write(data, 0, data.Length);
        stream.Position = 0;
    }

    public static void decrypt(MemoryStream stream)
    {
        crypt(stream);
    }
}
