/*
 * Declares session handling: start or read a session by name, get and set string, int or long
 * values by key, and save.
 */
namespace GameLogic
{
    public interface ISessionManager
    {
        bool startSession(string name);
        bool save();

        bool read();
        bool read(string session_name);

        string getValue(string name);
        int getIntValue(string name);
        long getLongValue(string name);

        void setValue(string name, string value);
        void setValue(string name, int value);
        void setValue(string name, long value);

        bool is_newSession();
    }
}
