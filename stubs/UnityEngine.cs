// Stand-in for the Unity engine: only the members that the scripts in src/ call, enough to run them
// outside the engine. Engine.PlayFrame plays one frame of the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  public static class Debug {
    /// <summary>
    /// Always true here, where Unity gives false in release players.
    /// </summary>
    public static bool isDebugBuild { get { return true; } }

    public static void Log(object message, Object context = null) {
      Console.WriteLine(Line(message, context));
    }

    public static void LogWarning(object message, Object context = null) {
      Console.WriteLine(Line(message, context));
    }

    public static void LogError(object message, Object context = null) {
      Console.Error.WriteLine(Line(message, context));
    }

    public static void LogException(Exception exception) {
      Console.Error.WriteLine(exception);
    }

    /// <summary>
    /// Only prints the two points and ignores color, duration and depthTest, where Unity draws the
    /// line in the Scene view.
    /// </summary>
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) {
      Console.WriteLine("DrawLine " + start + " " + end);
    }

    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) {
      Console.WriteLine("DrawRay " + start + " " + dir);
    }

    public static void Break() {
      Console.WriteLine("Break: the game is paused");
    }

    static string Line(object message, Object context) {
      return context == null ? message + "" : message + " " + context.name;
    }
  }

  public struct Color {
  }

  public struct Vector3 {
    public float x, y, z;

    public Vector3(float x, float y, float z) {
      this.x = x; this.y = y; this.z = z;
    }

    public override string ToString() {
      return "(" + x + ", " + y + ", " + z + ")";
    }
  }

  public class Object {
    public string name;

    /// <summary>
    /// Copies only the components, not the transform's position or children, where Unity clones the
    /// whole hierarchy.
    /// </summary>
    public static Object Instantiate(Object original) {
      var source = (GameObject)original;
      var clone = new GameObject(source.name + "(Clone)");
      foreach (var component in source.components.Where(c => !(c is Transform))) {
        var copy = (Component)component.MemberwiseClone();
        copy.gameObject = clone;
        clone.components.Add(copy);
      }
      return clone;
    }

    /// <summary>
    /// Removes the object at once and leaves its children in the scene, where Unity destroys the
    /// object and its children at the end of the current update loop.
    /// </summary>
    public static void Destroy(Object obj) {
      var gameObject = (GameObject)obj;
      gameObject.transform.SetParent(null, false);
      Engine.scene.Remove(gameObject);
    }
  }

  public class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    public readonly Transform transform;

    public GameObject(string name = "GameObject") {
      this.name = name;
      transform = AddComponent<Transform>();
      Engine.scene.Add(this);
    }

    public T AddComponent<T>() where T : Component {
      return (T)AddComponent(typeof(T));
    }

    internal Component AddComponent(Type type) {
      var component = (Component)Activator.CreateInstance(type);
      component.gameObject = this;
      components.Add(component);
      return component;
    }

    public T GetComponent<T>() {
      return components.OfType<T>().FirstOrDefault();
    }
  }

  public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform { get { return gameObject.transform; } }

    public T GetComponent<T>() {
      return gameObject.GetComponent<T>();
    }
  }

  public class Transform : Component {
    public Transform parent { get; private set; }
    public readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition;

    /// <summary>
    /// Ignores worldPositionStays, so localPosition keeps its value, where Unity adjusts it when
    /// that argument is true.
    /// </summary>
    public void SetParent(Transform parent, bool worldPositionStays) {
      this.parent?.children.Remove(this);
      this.parent = parent;
      parent?.children.Add(this);
    }
  }

  public class MonoBehaviour : Component {
    public void StartCoroutine(IEnumerator routine) {
      Engine.Resume(routine);
    }
  }

  public class WaitForEndOfFrame {
  }

  public static class Resources {
    /// <summary>
    /// Reads Resources/&lt;path&gt;.prefab beside the assembly: the type names of the prefab's
    /// components, one a line. The prefab is an asset, not a part of the scene.
    /// </summary>
    public static Object Load(string path) {
      var prefab = new GameObject(path);
      Engine.scene.Remove(prefab);
      // A missing file throws here, where Unity's Resources.Load returns null.
      foreach (var typeName in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab"))) {
        prefab.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName.Trim())).First(t => t != null));
      }
      return prefab;
    }
  }

  /// <summary>
  /// The engine's player loop. Like the engine, it calls Start, Update and LateUpdate by name.
  /// </summary>
  public static class Engine {
    internal static readonly List<GameObject> scene = new List<GameObject>();
    static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
    static List<IEnumerator> endOfFrame = new List<IEnumerator>();

    public static void PlayFrame() {
      var behaviours = scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
      foreach (var behaviour in behaviours.Where(started.Add).ToList()) {
        Call(behaviour, "Start");
      }
      foreach (var behaviour in behaviours) {
        Call(behaviour, "Update");
      }
      foreach (var behaviour in behaviours) {
        Call(behaviour, "LateUpdate");
      }
      var waiting = endOfFrame;
      endOfFrame = new List<IEnumerator>();
      waiting.ForEach(Resume);
    }

    internal static void Resume(IEnumerator routine) {
      if (routine.MoveNext()) {
        endOfFrame.Add(routine);
      }
    }

    static void Call(MonoBehaviour behaviour, string method) {
      behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
    }
  }
}
