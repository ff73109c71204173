// Stand-in for the Unity engine's scene objects (Object, GameObject, Component, Transform and the
// components that src/ uses). No renderer, no audio output, no physics beyond Engine's overlap test.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 660, 661
namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    // As in Unity, a destroyed object equals null.
    public static bool operator ==(Object a, Object b)
    {
        bool aLive = !ReferenceEquals(a, null) && !a.destroyed;
        bool bLive = !ReferenceEquals(b, null) && !b.destroyed;
        return aLive || bLive ? ReferenceEquals(a, b) : true;
    }

    public static bool operator !=(Object a, Object b)
    {
        return !(a == b);
    }

    /// <summary>
    /// Takes effect at once here; Unity destroys the object only after the current frame's update
    /// loop.
    /// </summary>
    public static void Destroy(Object target)
    {
        target.destroyed = true;
        if (target is GameObject gameObject)
        {
            Engine.objects.Remove(gameObject);
            foreach (Component component in gameObject.components)
            {
                component.destroyed = true;
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                Destroy(child.gameObject);
            }
        }
    }

    public static T[] FindObjectsOfType<T>() where T : Component
    {
        return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public static T FindObjectOfType<T>() where T : Component
    {
        return FindObjectsOfType<T>().FirstOrDefault();
    }

    // The copy's position keeps the original's offset from its parent (zero for a prefab root).
    public static GameObject Instantiate(GameObject original, Transform parent)
    {
        GameObject copy = Copy(original, parent, Vector3.zero);
        copy.name += "(Clone)";
        return copy;
    }

    static GameObject Copy(GameObject original, Transform parent, Vector3 origin)
    {
        GameObject copy = new GameObject(original.name);
        copy.tag = original.tag;
        copy.activeSelf = original.activeSelf;
        copy.transform.position = parent.position + original.transform.position - origin;
        copy.transform.rotation = original.transform.rotation;
        copy.transform.parent = parent;
        foreach (Component component in original.components.Where(c => !(c is Transform)))
        {
            Component clone = component.Clone();
            clone.gameObject = copy;
            copy.components.Add(clone);
        }
        foreach (Transform child in original.transform.children)
        {
            Copy(child.gameObject, copy.transform, original.transform.position);
        }
        return copy;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public bool activeSelf = true;
    public readonly Transform transform;
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public bool activeInHierarchy
    {
        get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
    }

    /// <summary>
    /// Only sets the flag here; Unity also sends OnEnable or OnDisable to the object's scripts.
    /// </summary>
    public void SetActive(bool value)
    {
        activeSelf = value;
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T();
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() where T : Component
    {
        return components.OfType<T>().FirstOrDefault();
    }

    public T GetComponentInChildren<T>() where T : Component
    {
        return GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
    }

    /// <summary>
    /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag)
    {
        return Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform { get { return gameObject.transform; } }
    public string tag { get { return gameObject.tag; } }

    public T GetComponent<T>() where T : Component
    {
        return gameObject.GetComponent<T>();
    }

    public T GetComponentInChildren<T>() where T : Component
    {
        return gameObject.GetComponentInChildren<T>();
    }

    internal Component Clone()
    {
        return (Component)MemberwiseClone();
    }
}

public enum Space
{
    World
}

// Positions are world positions; a child moves by its parent's every move.
public class Transform : Component
{
    Vector3 worldPosition;
    Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();
    /// <summary>
    /// Setting rotation turns only this object here; in Unity its children turn with it and swing
    /// around it.
    /// </summary>
    public Quaternion rotation = new Quaternion(0, 0, 0, 1);

    public Vector3 position
    {
        get { return worldPosition; }
        set
        {
            Vector3 delta = value - worldPosition;
            worldPosition = value;
            foreach (Transform child in children)
            {
                child.position = child.position + delta;
            }
        }
    }

    public Transform parent
    {
        get { return parentTransform; }
        set
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }

    public void Translate(Vector3 translation, Space relativeTo)
    {
        position = position + translation;
    }
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken;
    internal bool started;

    public void StartCoroutine(IEnumerator routine)
    {
        Engine.StartCoroutine(this, routine);
    }
}

public class WaitForSeconds
{
    public readonly float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public class HideInInspector : System.Attribute
{
}

// A sphere of the stand-in's own radius, for Engine's overlap test.
public class Collider : Behaviour
{
    public bool isTrigger;
    public float radius = 0.5f;

    public new bool enabled
    {
        get { return base.enabled; }
        set
        {
            base.enabled = value;
            if (!value)
            {
                Engine.Forget(this);
            }
        }
    }
}

public class CharacterController : Collider
{
    /// <summary>
    /// Moves by the full motion through anything here; Unity's CharacterController stops at other
    /// colliders.
    /// </summary>
    public void Move(Vector3 motion)
    {
        transform.position = transform.position + motion;
    }
}

// Keeps the name of the state it plays.
public class Animator : Behaviour
{
    public string state;

    public void Play(string stateName)
    {
        state = stateName;
    }
}

// Prints the clip it would play.
public class AudioSource : Behaviour
{
    public void PlayOneShot(AudioClip clip)
    {
        if (enabled)
        {
            System.Console.WriteLine("sound " + clip.name);
        }
    }
}

public class AudioClip : Object
{
}

public class Material : Object
{
}

public class Sprite : Object
{
}

public class SpriteRenderer : Component
{
    public Sprite sprite;
}

public class Camera : Behaviour
{
}

public static class Debug
{
    public static void Log(object message)
    {
        System.Console.WriteLine(message);
    }
}
