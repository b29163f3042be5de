// Replacement for the PlayerPrefsSerializer helper script: an object kept in PlayerPrefs as a Base64 string
// of its BinaryFormatter bytes.
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class PlayerPrefsSerializer
{
    public static void Save(string key, object obj)
    {
        MemoryStream stream = new MemoryStream();
        new BinaryFormatter().Serialize(stream, obj);
        PlayerPrefs.SetString(key, Convert.ToBase64String(stream.ToArray()));
    }

    public static T Load<T>(string key)
    {
        MemoryStream stream = new MemoryStream(Convert.FromBase64String(PlayerPrefs.GetString(key)));
        return (T)new BinaryFormatter().Deserialize(stream);
    }
}
