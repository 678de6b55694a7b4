// Stand-in for the Unity engine (UnityEngine, UnityEngine.AI): the members the plug-in and the
// stand-in game call, a plain scene of GameObjects, and one loop (Time.Pass) that lets time pass.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
  public class Object
  {
    internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public virtual string name { get; set; }

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
      Instantiate(original, position, rotation, null);

    // Copies the original's GameObject tree; references inside the tree point at the copies and each
    // renderer gets its own material. Returns the copy of the original.
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
    {
      var map = new Dictionary<Object, Object>();
      var copy = Clone(original as GameObject ?? (original as Component).gameObject, map);
      copy.transform.SetParent(parent);
      copy.transform.position = position;
      copy.transform.rotation = rotation;
      foreach (var (from, to) in map.Where(pair => pair.Value is Component and not Transform))
        for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
          foreach (var field in type.GetFields(Members | BindingFlags.DeclaredOnly))
          {
            // What the constructor made (lists, network variables) and events stay the copy's own.
            if (!field.FieldType.IsValueType && field.GetValue(to) != null || typeof(Delegate).IsAssignableFrom(field.FieldType))
              continue;
            // Every instance field is copied, private ones included, except reference fields the
            // constructor already filled and delegates; Unity instead copies only serialized
            // fields.
            var value = field.GetValue(from);
            field.SetValue(to, value is Material material ? new Material { color = material.color }
              : value is Object reference && map.TryGetValue(reference, out var mapped) ? mapped : value);
          }
      copy.Wake();
      return (T)map[original];
    }

    static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
    {
      var copy = new GameObject(source.name);
      map[source] = copy;
      map[source.transform] = copy.transform;
      copy.transform.localPosition = source.transform.localPosition;
      copy.transform.rotation = source.transform.rotation;
      foreach (var component in source.components.Skip(1))
        map[component] = copy.Add(component.GetType(), false);
      foreach (var child in source.transform.children)
        Clone(child.gameObject, map).transform.SetParent(copy.transform);
      return copy;
    }

    // A destroyed object leaves the scene: it no longer updates and its coroutines stop.
    public static void Destroy(GameObject gameObject) => gameObject.SetActive(false);

    /// <summary>
    /// Only Behaviours are tracked in the live list, so types such as Transform or Renderer give an
    /// empty array here, unlike Unity, which finds any loaded component type.
    /// </summary>
    public static T[] FindObjectsOfType<T>() where T : Object =>
      Time.live.OfType<T>().Where(found => (found as Component).gameObject.activeInHierarchy).ToArray();
  }

  public class GameObject : Object
  {
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name = "GameObject")
    {
      this.name = name;
      Add(typeof(Transform), false);
    }

    public Transform transform => (Transform)components[0];
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
      activeSelf = value;
      Wake();
    }

    public T AddComponent<T>() where T : Component => (T)Add(typeof(T), true);

    internal Component Add(Type type, bool wake)
    {
      var component = (Component)Activator.CreateInstance(type);
      component.gameObject = this;
      components.Add(component);
      if (component is Behaviour behaviour)
        Time.live.Add(behaviour);
      if (wake)
        Wake();
      return component;
    }

    // Runs Awake once on each component, as soon as the object is active in the scene.
    internal void Wake()
    {
      if (!activeInHierarchy)
        return;
      foreach (var component in components.Where(component => !component.awake).ToArray())
      {
        component.awake = true;
        component.GetType().GetMethod("Awake", Members)?.Invoke(component, null);
      }
      foreach (var child in transform.children.ToArray())
        child.gameObject.Wake();
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
  }

  public class Component : Object
  {
    internal bool awake;
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
  }

  public class Transform : Component
  {
    internal readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    /// <summary>
    /// A plain field with no link to the parent, unlike Unity, where rotation is the world rotation
    /// combined through the parents.
    /// </summary>
    public Quaternion rotation;
    public Transform parent { get; private set; }

    public Vector3 position
    {
      // The parent's position is added with no rotation or scale, unlike Unity, which applies the
      // parent's full transform.
      get => parent == null ? localPosition : parent.position + localPosition;
      set => localPosition = parent == null ? value : value - parent.position;
    }

    public void SetParent(Transform newParent)
    {
      parent?.children.Remove(this);
      parent = newParent;
      newParent?.children.Add(this);
    }

    public Transform Find(string path)
    {
      var found = this;
      foreach (var part in path.Split('/'))
        found = found?.children.FirstOrDefault(child => child.name == part);
      return found;
    }
  }

  public class Behaviour : Component
  {
    public virtual bool enabled { get; set; } = true;
    public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
  }

  public class MonoBehaviour : Behaviour
  {
    public Coroutine StartCoroutine(IEnumerator routine)
    {
      var coroutine = new Coroutine { routine = routine };
      Time.Resume(this, coroutine);
      return coroutine;
    }

    public void StopCoroutine(Coroutine coroutine) => coroutine.stopped = true;
  }

  public class Coroutine
  {
    internal IEnumerator routine;
    internal bool stopped;
  }

  public class ScriptableObject : Object { }
  public class Sprite : Object { }
  public class Material : Object { public Color color; }
  public class Renderer : Component { public Material material; }
  public class MeshRenderer : Renderer { }
  public class SkinnedMeshRenderer : Renderer { }

  public class Animator : Behaviour
  {
    public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
    public void SetBool(string name, bool value) => parameters[name] = value;
    public void SetFloat(string name, float value) => parameters[name] = value;
  }

  public class WaitForSeconds
  {
    public readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
  }

  public static class Debug
  {
    public static void Log(object message) => Console.WriteLine(message);
  }

  // The engine's loop: Pass lets time go by frame by frame, running Update on every live behaviour
  // and resuming the coroutines whose wait is over.
  public static class Time
  {
    /// <summary>
    /// The frame step is fixed at 0.05 s, unlike Unity, where deltaTime varies from frame to frame.
    /// </summary>
    public static float time, deltaTime = 0.05f;
    internal static readonly List<Behaviour> live = new List<Behaviour>();
    static readonly List<(MonoBehaviour owner, Coroutine coroutine, float at)> routines = new List<(MonoBehaviour, Coroutine, float)>();

    public static void Pass(float seconds)
    {
      for (var end = time + seconds - deltaTime / 2; time < end;)
      {
        time += deltaTime;
        foreach (var behaviour in live.Where(behaviour => behaviour.isActiveAndEnabled).ToArray())
          behaviour.GetType().GetMethod("Update", Object.Members)?.Invoke(behaviour, null);
        foreach (var due in routines.Where(routine => routine.at <= time).ToArray())
        {
          routines.Remove(due);
          if (due.owner.gameObject.activeInHierarchy)
            Resume(due.owner, due.coroutine);
        }
      }
    }

    internal static void Resume(MonoBehaviour owner, Coroutine coroutine)
    {
      if (!coroutine.stopped && coroutine.routine.MoveNext())
        routines.Add((owner, coroutine, time + (coroutine.routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
    }
  }

  public struct Vector2
  {
    public float x, y;
    public Vector2(float x, float y) => (this.x, this.y) = (x, y);
    public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
  }

  public struct Vector3
  {
    public float x, y, z;
    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
      var distance = Distance(current, target);
      return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
    }

    public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
  }

  // Kept as its Euler angles, which is all that is read back here.
  public struct Quaternion
  {
    public Vector3 eulerAngles;
    public static Quaternion identity => default;
    public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
  }

  public struct Color
  {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1f) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
    public override string ToString() => $"RGBA({r:0.000}, {g:0.000}, {b:0.000}, {a:0.000})";
  }
}

namespace UnityEngine.AI
{
  // Walks straight to its destination at its speed while enabled and not stopped; disabling drops the path.
  public class NavMeshAgent : Behaviour
  {
    public float speed = 3.5f;
    public bool isStopped;
    bool hasPath;
    public override bool enabled { get => base.enabled; set => hasPath &= base.enabled = value; }
    public Vector3 destination { get; private set; }

    public bool SetDestination(Vector3 target)
    {
      destination = target;
      // This always returns true and sets a path, unlike Unity, which returns false when no path
      // can be requested.
      return hasPath = true;
    }

    void Update()
    {
      if (hasPath && !isStopped)
        transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
    }
  }
}
