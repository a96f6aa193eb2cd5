// Stand-in for the Unity engine (UnityEngine): objects, components and transforms, as far as this
// scene's scripts and the other stand-ins call them. Engine.cs runs their player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;
    public virtual string name { get; set; }
    public static implicit operator bool(Object o) => o != null && !o.destroyed;
    /// <summary>
    /// Only a GameObject can be passed here: a component fails the cast and throws, whereas Unity's
    /// Destroy also removes a single component.
    /// </summary>
    public static void Destroy(Object o) => Engine.Destroy((GameObject)o);
}

public class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    public RectTransform transform { get; }
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public GameObject(string name, GameObject parent = null)
    {
        this.name = name;
        components.Add(transform = new RectTransform { gameObject = this });
        transform.SetParent(parent?.transform);
        Engine.objects.Add(this);
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        if (Engine.running && activeInHierarchy && component is MonoBehaviour behaviour) Engine.Enable(behaviour);
        return component;
    }

    public void SetActive(bool value)
    {
        var was = activeInHierarchy;
        activeSelf = value;
        if (Engine.running && was != activeInHierarchy) Engine.Activate(this, value);
    }

    /// <summary>
    /// Names are compared whole, unlike Unity, which also reads a slash-separated path to a child.
    /// </summary>
    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public RectTransform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    internal bool awake, enabledNow, started;
}

public class Transform : Component, IEnumerable<Transform>
{
    internal readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Vector3 localScale = Vector3.one;
    public Transform parent { get; private set; }

    public void SetParent(Transform value)
    {
        parent?.children.Remove(this);
        (parent = value)?.children.Add(this);
    }

    public IEnumerator<Transform> GetEnumerator() => children.ToList().GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public class RectTransform : Transform
{
    public Rect rect;
}

public class CanvasGroup : Component
{
    public float alpha = 1f;
    public bool blocksRaycasts = true;
}

public class LineRenderer : Component
{
    public int positionCount;
    public string sortingLayerName;
    public int sortingOrder;
    /// <summary>
    /// The position is dropped in this stub, while Unity stores it for drawing and for GetPosition.
    /// </summary>
    public void SetPosition(int index, Vector3 position) { }
}

public class Sprite : Object { }

public class RequireComponent(Type type) : Attribute { }
public class HeaderAttribute(string header) : Attribute { }
public class ContextMenu(string itemName) : Attribute { }
