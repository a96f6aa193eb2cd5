using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Reads the former Android app's SharedPreferences file, shared_prefs/{fileName}.xml beside the
/// app's files folder. With no file there are no values.
/// </summary>
public class VSharedPreferences : MonoBehaviour
{
    public string fileName;

    Dictionary<string, string> values = new Dictionary<string, string>();

    public void init()
    {
        var path = Path.Combine(Application.persistentDataPath, "..", "shared_prefs", fileName + ".xml");
        if (File.Exists(path))
            values = XDocument.Load(path).Root.Elements().ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
    }

    public string getPreferences(string key)
    {
        string value;
        return values.TryGetValue(key, out value) ? value : null;
    }
}
