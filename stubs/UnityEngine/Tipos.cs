// Stand-in for the Unity engine: the values, console, application, input and GUI that the game uses.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
    }

    public struct Quaternion { }

    public enum TextAnchor { UpperLeft, LowerLeft }
    public enum KeyCode { Return }
    public enum HideFlags { None, HideInHierarchy }
    public enum TouchScreenKeyboardType { Default }

    public class TouchScreenKeyboard
    {
        /// <summary>
        /// Ignores both arguments and shows nothing; on a device Unity opens the on-screen
        /// keyboard.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) => new TouchScreenKeyboard();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static bool runInBackground;
        public static string lastURL;//la última dirección abierta, para las pruebas

        /// <summary>
        /// Records and prints the address instead of opening it, as Unity does.
        /// </summary>
        public static void OpenURL(string url)
        {
            lastURL = url;
            Console.WriteLine("OpenURL " + url);
        }
    }

    public static class Input
    {
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();//las teclas pulsadas en este cuadro
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public static class GUILayout
    {
        public static readonly List<string> labels = new List<string>();//lo que el último OnGUI mostró
        public static void Label(string text) => labels.Add(text);
    }

    public class WaitForSeconds
    {
        internal readonly float segundos;
        public WaitForSeconds(float seconds) { segundos = seconds; }
    }

    public class WaitForEndOfFrame { }

    public static class Random
    {
        public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
    }
}

namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour { public string text = string.Empty; }

    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
        public TextAnchor alignment;
    }

    public class VerticalLayoutGroup : MonoBehaviour { public TextAnchor childAlignment; }
}
