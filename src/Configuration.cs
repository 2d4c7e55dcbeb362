/*
 * Holds settings as string pairs in memory, read once from a config file of key=value lines when
 * constructed and written back whole on every SetBool. A failed read leaves the store empty. Keys
 * and values are trimmed, and a later line wins over an earlier one with the same key.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class Configuration
{
    readonly string gameName;
    readonly string fileName;
    readonly Dictionary<string, string> values = new Dictionary<string, string>();

    public Configuration(string gameName, string fileName)
    {
        this.gameName = gameName;
        this.fileName = fileName;
        Load();
    }

    void Load()
    {
        string data;
        if (!PersistenceFileUtility.TryReadConfig(gameName, fileName, out data))
        {
            return;
        }

        foreach (string line in data.Split('\n'))
        {
            int separator = line.IndexOf('=');
            // A separator at 0 or -1 skips blank lines and lines with an empty key; "a=b=c" gives
            // key a and value "b=c".
            if (separator > 0)
            {
                values[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
        }
    }

    public bool Save()
    {
        StringBuilder data = new StringBuilder();
        foreach (KeyValuePair<string, string> pair in values)
        {
            data.Append(pair.Key).Append('=').Append(pair.Value).Append('\n');
        }
        return PersistenceFileUtility.WriteConfig(gameName, fileName, data.ToString());
    }

    public bool GetBool(string key, bool defaultValue)
    {
        string value;
        bool result;
        // Falls back to defaultValue when the key is absent or its value is not "True" or "False"
        // in any case.
        return values.TryGetValue(key, out value) && bool.TryParse(value, out result) ? result : defaultValue;
    }

    public void SetBool(string key, bool value)
    {
        values[key] = value.ToString();
        Save();
    }
}
