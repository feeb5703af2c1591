/*
 * Keeps a session's named values in memory as strings and stores them as one JSON object through
 * IIOService under the session name. startSession clears the values and marks the session new,
 * read replaces them with a stored profile and marks it not new, and save writes the whole
 * dictionary back. Numbers are kept as invariant-culture strings and parsed on the way out.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace GameLogic
{
    /// <summary>
    /// The profile store: a session's named values, kept as one JSON object and read and written
    /// through IIOService under the session name.
    /// </summary>
    public class SessionManager : ISessionManager
    {
        private readonly IIOService io;
        private Dictionary<string, string> values = new Dictionary<string, string>();
        private string sessionName;
        /// <summary>
        /// Stays true until a read finds a stored profile; startSession sets it back.
        /// </summary>
        private bool newSession = true;

        public SessionManager(IIOService io)
        {
            this.io = io;
        }

        public bool startSession(string name)
        {
            sessionName = name;
            values.Clear();
            newSession = true;
            return true;
        }

        public bool save()
        {
            var json = JsonConvert.SerializeObject(values);
            io.SaveProfile(new MemoryStream(Encoding.UTF8.GetBytes(json)), sessionName);
            return true;
        }

        public bool read()
        {
            return read(sessionName);
        }

        public bool read(string session_name)
        {
            var ms = io.GetProfile(session_name);
            // When no profile is stored, the name, values and new flag all stay as they were.
            if (ms == null)
            {
                return false;
            }
            sessionName = session_name;
            values = JsonConvert.DeserializeObject<Dictionary<string, string>>(Encoding.UTF8.GetString(ms.ToArray()));
            newSession = false;
            return true;
        }

        public string getValue(string name)
        {
            string value;
            return values.TryGetValue(name, out value) ? value : null;
        }

        public int getIntValue(string name)
        {
            return (int)getLongValue(name);
        }

        public long getLongValue(string name)
        {
            var value = getValue(name);
            // A missing name reads as 0; a stored value that is not a whole number makes
            // long.Parse throw.
            return value == null ? 0 : long.Parse(value, CultureInfo.InvariantCulture);
        }

        public void setValue(string name, string value)
        {
            values[name] = value;
        }

        public void setValue(string name, int value)
        {
            // Widened so int and long values share one stored format.
            setValue(name, (long)value);
        }

        public void setValue(string name, long value)
        {
            values[name] = value.ToString(CultureInfo.InvariantCulture);
        }

        public bool is_newSession()
        {
            return newSession;
        }
    }
}
