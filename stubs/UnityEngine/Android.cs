// Stand-in for the phone: Unity's Android Java bridge. The objects record what is called on them;
// UnityPlayer's currentActivity is the phone, whose startActivity prints the share sheet and keeps it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public static string sharedSheet;//la última hoja de compartir abierta, para las pruebas
        public readonly string className;
        public readonly object[] args;
        public readonly Dictionary<string, object> llamadas = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            this.args = args;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return (T)(object)this;
        }

        public void Call(string methodName, params object[] args)
        {
            llamadas[methodName == "putExtra" ? (string)args[0] : methodName] = args[args.Length - 1];
            if (methodName == "startActivity")
            {
                var chooser = (AndroidJavaObject)args[0];
                var intent = (AndroidJavaObject)chooser.args[0];
                sharedSheet = "Compartir (" + chooser.args[1] + "): asunto \"" + intent.llamadas["EXTRA_SUBJECT"] + "\", texto \"" + intent.llamadas["EXTRA_TEXT"] + "\"";
                Console.WriteLine(sharedSheet);
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName) =>
            typeof(T) == typeof(string) ? (T)(object)fieldName : (T)(object)new AndroidJavaObject(className + "." + fieldName);

        public T CallStatic<T>(string methodName, params object[] args) => (T)(object)new AndroidJavaObject(className + "." + methodName, args);
    }
}
