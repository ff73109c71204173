// Stand-in for the Unity engine's player loop and scene loading: the host registers how each scene
// is built and runs the frames in steps of 0.02 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    public const float step = 0.02f;
    internal static readonly List<GameObject> objects = new List<GameObject>();
    static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    static readonly List<(MonoBehaviour owner, IEnumerator routine, int wakeFrame)> routines = new List<(MonoBehaviour, IEnumerator, int)>();
    static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
    static int frame;
    static bool stepping;
    static string pendingScene;
    internal static string activeScene;

    public static void AddScene(string name, Action build)
    {
        scenes[name] = build;
    }

    // Takes a host-made object out of the scene: it lives only in the copies Instantiate makes.
    public static GameObject Prefab(GameObject prefab)
    {
        objects.Remove(prefab);
        foreach (Transform child in prefab.transform.children)
        {
            Prefab(child.gameObject);
        }
        return prefab;
    }

    /// <summary>
    /// Each step is exactly 0.02 s and calls FixedUpdate and Update once each, so one second is 50
    /// of both; Unity's frames vary in length and may run FixedUpdate several times or not at all
    /// per frame.
    /// </summary>
    public static void Run(float seconds)
    {
        for (int i = (int)MathF.Round(seconds / step); i > 0; i--)
        {
            Step();
        }
    }

    internal static void LoadScene(string name)
    {
        if (stepping)
        {
            pendingScene = name;
            return;
        }
        foreach (GameObject gameObject in objects.ToArray())
        {
            Object.Destroy(gameObject);
        }
        routines.Clear();
        contacts.Clear();
        activeScene = name;
        scenes[name]();
    }

    internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        Resume((owner, routine, 0));
    }

    static void Resume((MonoBehaviour owner, IEnumerator routine, int wakeFrame) entry)
    {
        routines.Remove(entry);
        if (entry.routine.MoveNext())
        {
            // A WaitForSeconds is rounded to the nearest count of steps, so 1 s waits 50 steps;
            // Unity resumes once at least that much game time has passed.
            int wait = entry.routine.Current is WaitForSeconds delay ? (int)MathF.Round(delay.seconds / step) : 1;
            routines.Add((entry.owner, entry.routine, frame + wait));
        }
    }

    static void Step()
    {
        stepping = true;
        frame++;
        // Awake waits for the next step here; Unity calls it as soon as the component is added or
        // the scene loads.
        foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.awoken))
        {
            behaviour.awoken = true;
            Call(behaviour, "Awake");
        }
        foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started && b.enabled))
        {
            behaviour.started = true;
            Call(behaviour, "Start");
        }
        foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started && b.enabled))
        {
            Call(behaviour, "FixedUpdate");
        }
        Contacts();
        foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started && b.enabled))
        {
            Call(behaviour, "Update");
        }
        foreach (var entry in routines.ToArray())
        {
            if (entry.owner.destroyed)
            {
                routines.Remove(entry);
            }
            else if (entry.wakeFrame <= frame)
            {
                Resume(entry);
            }
        }
        stepping = false;
        if (pendingScene != null)
        {
            string name = pendingScene;
            pendingScene = null;
            LoadScene(name);
        }
    }

    static List<MonoBehaviour> Behaviours()
    {
        return Object.FindObjectsOfType<MonoBehaviour>().ToList();
    }

    // Finds the message by name, private methods included, as Unity does.
    static void Call(MonoBehaviour behaviour, string message, params object[] arguments)
    {
        if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
        {
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, arguments);
        }
    }

    // Enter the first step two spheres overlap with one a trigger, Stay while they do, Exit when
    // they part. A collider switched off or destroyed leaves without Exit, as in Unity.
    static void Contacts()
    {
        Collider[] live = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();
        HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < live.Length; i++)
        {
            for (int j = i + 1; j < live.Length; j++)
            {
                Collider a = live[i], b = live[j];
                if ((a.isTrigger || b.isTrigger) && (a.transform.position - b.transform.position).magnitude <= a.radius + b.radius)
                {
                    now.Add((a, b));
                }
            }
        }
        HashSet<(Collider, Collider)> previous = contacts;
        contacts = now;
        foreach (var pair in now.ToArray())
        {
            Send(pair, previous.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
        }
        foreach (var pair in previous.Where(p => !now.Contains(p) && live.Contains(p.Item1) && live.Contains(p.Item2)))
        {
            Send(pair, "OnTriggerExit");
        }
    }

    // A collider switched off, even within one step, touches anew when it comes back.
    internal static void Forget(Collider collider)
    {
        contacts.RemoveWhere(p => p.Item1 == collider || p.Item2 == collider);
    }

    static void Send((Collider a, Collider b) pair, string message)
    {
        Send(pair.a.gameObject, message, pair.b);
        Send(pair.b.gameObject, message, pair.a);
    }

    static void Send(GameObject target, string message, Collider other)
    {
        foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().Where(m => m.enabled).ToArray())
        {
            Call(behaviour, message, other);
        }
    }
}
