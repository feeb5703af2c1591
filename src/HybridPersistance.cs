/*
 * Keeps float, int and string settings in three in-memory dictionaries and stores them as one blob
 * through SlibBridge. Save serializes the whole object to JSON, runs LocalCrypt.crypt over the
 * UTF-8 bytes and hands them Base64-encoded to PushGhcnf; Load undoes these steps on the text from
 * GetGhcnf. Create returns the loaded object or an empty one, and Equals compares contents so
 * PersistenceManager can tell whether freshly loaded data differs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class HybridPersistance : IPersistance
{
    public Dictionary<string, float> floatValues;
    public Dictionary<string, int> intValues;
    public Dictionary<string, string> stringValues;

    public HybridPersistance()
    {
        CreateNewDictionaries();
    }

    /// <summary>
    /// Getters never add the key; a missing key returns defaultValue, e.g. GetInt with key coins
    /// and default 0 on an empty store gives 0.
    /// </summary>
    public float GetFloat(string key, float defaultValue)
    {
        float value;
        if (!floatValues.TryGetValue(key, out value))
        {
            value = defaultValue;
        }
        return value;
    }

    public int GetInt(string key, int defaultValue)
    {
        int value;
        if (!intValues.TryGetValue(key, out value))
        {
            value = defaultValue;
        }
        return value;
    }

    public string GetString(string key, string defaultValue)
    {
        string value;
        if (!stringValues.TryGetValue(key, out value))
        {
            value = defaultValue;
        }
        return value;
    }

    public void Save()
    {
        var serializer = new JSONDataSerializer();
        var jsonData = serializer.Serialize(this, Newtonsoft.Json.Formatting.None);
        var bytes = Encoding.UTF8.GetBytes(jsonData);
        var stream = new MemoryStream(bytes);
        LocalCrypt.crypt(stream);
        string text = Convert.ToBase64String(stream.ToArray());
        // Set calls made before this only changed memory; this is the only point where the data
        // leaves the object.
        SlibBridge.Instance.PushGhcnf(text);
    }

    /// <summary>
    /// Setters add or overwrite the value in memory without error; nothing persists until Save.
    /// </summary>
    public void SetFloat(string key, float value)
    {
        floatValues[key] = value;
    }

    public void SetInt(string key, int value)
    {
        intValues[key] = value;
    }

    public void SetString(string key, string value)
    {
        stringValues[key] = value;
    }

    /// <summary>
    /// Falls back to an empty store when nothing was saved or the saved text cannot be decoded, so
    /// callers never receive null.
    /// </summary>
    public static HybridPersistance Create()
    {
        var persistance = Load();
        if (persistance == null)
        {
            persistance = new HybridPersistance();
        }
        return persistance;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        // An exact type match is required, so comparing with a PlayerPrefsPersistance returns
        // false.
        if (obj.GetType() != GetType()) return false;
        return Equals((HybridPersistance) obj);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            int hashCode = floatValues != null ? floatValues.GetHashCode() : 0;
            hashCode = (hashCode*397) ^ (intValues != null ? intValues.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ (stringValues != null ? stringValues.GetHashCode() : 0);
            return hashCode;
        }
    }

    /// <summary>
    /// Walks each entry of this object and requires the same key with an equal value in other.
    /// Floats count as equal only when their difference is at most float.Epsilon, which in practice
    /// means identical values, e.g. 0.5 and 0.5000001 differ.
    /// </summary>
    protected bool Equals(HybridPersistance other)
    {
        foreach (var pair in floatValues)
        {
            float otherFloat;
            if (!other.floatValues.TryGetValue(pair.Key, out otherFloat) || Math.Abs(otherFloat - pair.Value) > float.Epsilon)
            {
                Debug.Log("Float values NOT equals");
                return false;
            }
        }
        Debug.Log("Float values equals");
        foreach (var pair in intValues)
        {
            int otherInt;
            if (!other.intValues.TryGetValue(pair.Key, out otherInt) || otherInt != pair.Value)
            {
                Debug.Log("Int values Not equals");
                return false;
            }
        }
        Debug.Log("Int values equals");
        foreach (var pair in stringValues)
        {
            string otherString;
            if (!other.stringValues.TryGetValue(pair.Key, out otherString) || otherString != pair.Value)
            {
                Debug.Log("String values Not equals");
                return false;
            }
        }
        Debug.Log("String values equals");
        return true;
    }

    private static HybridPersistance Load()
    {
        // Null or empty text means nothing was saved yet and yields null without any decoding.
        string text = SlibBridge.Instance.GetGhcnf();
        if (!string.IsNullOrEmpty(text))
        {
            try
            {
                var bytes = Convert.FromBase64String(text);
                var stream = new MemoryStream(bytes);
                LocalCrypt.decrypt(stream);
                string jsonData = Encoding.UTF8.GetString(stream.ToArray(), 0, (int) stream.Length);
                var serializer = new JSONDataSerializer();
                return serializer.Deserialize<HybridPersistance>(jsonData);
            }
            catch
            {
                // Any failure, such as invalid Base64 or JSON, is swallowed and returned as null,
                // which makes Create start from an empty store.
                return null;
            }
        }
        return null;
    }

    private void CreateNewDictionaries()
    {
        floatValues = new Dictionary<string, float>();
        intValues = new Dictionary<string, int>();
        stringValues = new Dictionary<string, string>();
    }
}
