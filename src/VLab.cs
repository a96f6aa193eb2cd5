using UnityEngine;

public static class VLab
{
    /// <summary>The descendant object of that name, or null.</summary>
    public static GameObject findChildObj(Transform parent, string name)
    {
        foreach (Transform child in parent)
        {
            if (child.name == name) return child.gameObject;
            var found = findChildObj(child, name);
            if (found) return found;
        }
        return null;
    }
}
