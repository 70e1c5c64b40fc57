// A plain stand-in for the Unity engine, which is not on this machine and is not rebuilt: only the
// members that src/Script.cs calls and that the host's part (example/) needs to set up a scene,
// under Unity's own names.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        readonly string name;
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        internal IEnumerable<Component> Components => components;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        // Calls the named method, private ones too, on each component that has it, the way Unity
        // calls Awake, Start and Update.
        public void SendMessage(string methodName)
        {
            foreach (Component component in components)
            {
                component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(component, null);
            }
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in gameObject.Components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public static class Mathf
    {
        public static float Ceil(float f)
        {
            return (float)Math.Ceiling(f);
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    public static class Input
    {
        // Set by the host for the current frame: whether the left button is held, and whether it
        // was released in this frame.
        public static bool mouseHeld;
        public static bool mouseReleased;

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseReleased;
        }
    }

    // There is no sound device here, so each Play prints one line.
    public class AudioSource : Component
    {
        public void Play()
        {
            Console.WriteLine("BELL (" + gameObject + ": AudioSource.Play)");
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Toggle : Component
    {
        public bool isOn;
    }

    public class Slider : Component
    {
        public float value;
    }

    public class Dropdown : Component
    {
        public int value;
    }
}
