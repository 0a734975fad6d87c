// Stand-in for the Unity engine's AndroidJavaClass and AndroidJavaObject, enough for Android's share
// sheet: an intent keeps its action, type and extras, java.io.File's exists looks at the real file,
// android.net.Uri.fromFile makes a file address, and startActivity prints the intent (there is no device).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public class AndroidJavaObject {
		readonly string className;
		readonly object[] args;
		string action, type;
		readonly List<string> extras = new List<string>();

		public AndroidJavaObject(string className, params object[] args) { this.className = className; this.args = args; }

		public T Call<T>(string methodName, params object[] args) {
			object result = null;
			switch (methodName) {
			case "setAction": action = (string)args[0]; result = this; break;
			case "setType": type = (string)args[0]; result = this; break;
			case "putExtra": extras.Add(args[0] + "=" + args[1]); result = this; break;
			case "exists": result = File.Exists((string)this.args[0]); break;
			}
			return (T)result;
		}

		public void Call(string methodName, params object[] args) {
			if (methodName == "startActivity") Engine.Out.WriteLine("startActivity: " + args[0]);
		}

		public T GetStatic<T>(string fieldName) {
			if (fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("android.app.Activity");
			if (fieldName.StartsWith("ACTION_")) return (T)(object)("android.intent.action." + fieldName.Substring(7));
			return (T)(object)("android.intent.extra." + fieldName.Substring(6));
		}

		public T CallStatic<T>(string methodName, params object[] args) {
			AndroidJavaObject file = (AndroidJavaObject)args[0];
			return (T)(object)new AndroidJavaObject("android.net.Uri", "file://" + file.args[0]);
		}

		public override string ToString() {
			if (className == "android.net.Uri") return (string)args[0];
			return className + " { action=" + action + " type=" + type + " extras={" + string.Join(", ", extras) + "} }";
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) {}
	}
}
