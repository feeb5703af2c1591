/*
 * Abstracts storage: configs and debug configs load by name into memory streams, and profiles save
 * and load per session name.
 */
using System.IO;

namespace GameLogic
{
    public interface IIOService
    {
        MemoryStream GetDebugConfigByName(string name);

        MemoryStream GetConfigByName(string name);
        MemoryStream GetConfigByName(string path, string name);

        void SaveProfile(MemoryStream fs, string sessionName);

        MemoryStream GetProfile(string sessionName);
    }
}
