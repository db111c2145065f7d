using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The example program's typed commands, one a line. A wrong line is reported on standard error, the
/// engine's log, and the run goes on; standard output holds only what show prints.
/// </summary>
public static class Commands {

	public static void Run (string line, TextWriter output) {
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words [0].StartsWith ("#"))
			return;
		try {
			switch (words [0]) {
			case "press":
				foreach (string button in words.Skip (1))
					Input.PressButton (button);
				Level.Frame ();
				break;
			case "axis":
				if (words.Length < 3)
					throw new ArgumentException ("axis takes a NAME and a VALUE");
				Input.SetAxis (string.Join (" ", words.Skip (1).SkipLast (1)), Number (words.Last ()));
				break;
			case "run":
				for (int frames = (int) Math.Round (Number (words [1]) / Level.FrameTime); frames > 0; frames--)
					Level.Frame ();
				break;
			case "put":
				Find (words [1]).transform.position = new Vector3 (Number (words [2]), Number (words [3]), Number (words [4]));
				break;
			case "call":
				Call (Find (words [1]), words [2]);
				break;
			case "show":
				Show (Find (words [1]), output);
				break;
			default:
				throw new ArgumentException ("unknown command " + words [0]);
			}
		} catch (Exception e) {
			Console.Error.WriteLine ("'" + line.Trim () + "': " + (e.InnerException ?? e).Message);
		}
	}

	private static float Number (string text) {
		return float.Parse (text, CultureInfo.InvariantCulture);
	}

	private static GameObject Find (string name) {
		if (!Level.objects.ContainsKey (name))
			throw new ArgumentException ("no object " + name);
		return Level.objects [name];
	}

	/// <summary>As a menu button's click would: the first component with that public method gets the call.</summary>
	private static void Call (GameObject target, string method) {
		foreach (Component component in target.GetComponents<Component> ()) {
			MethodInfo found = component.GetType ().GetMethod (method, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
			if (found != null) {
				found.Invoke (component, null);
				return;
			}
		}
		throw new ArgumentException (target.name + " has no public " + method + "()");
	}

	/// <summary>The object, then each public field and property of a simple type of each component, a line each.</summary>
	private static void Show (GameObject target, TextWriter output) {
		output.WriteLine (target.name + " active " + target.activeSelf + " inHierarchy " + target.activeInHierarchy + " position " + target.transform.position);
		foreach (Component component in target.GetComponents<Component> ()) {
			foreach (MemberInfo member in component.GetType ().GetMembers (BindingFlags.Public | BindingFlags.Instance)) {
				if (member is FieldInfo field && Simple (field.FieldType))
					output.WriteLine (target.name + " " + component.GetType ().Name + "." + member.Name + " " + Text (field.GetValue (component)));
				if (member is PropertyInfo property && Simple (property.PropertyType) && property.GetIndexParameters ().Length == 0)
					output.WriteLine (target.name + " " + component.GetType ().Name + "." + member.Name + " " + Text (property.GetValue (component)));
			}
		}
	}

	/// <summary>Numbers, bools, strings, enums, vectors, assets such as clips and materials, and arrays of these.</summary>
	private static bool Simple (Type type) {
		if (type.IsArray)
			return Simple (type.GetElementType ());
		return type.IsPrimitive || type.IsEnum || type == typeof (string) || type == typeof (Vector3)
			|| (typeof (UnityEngine.Object).IsAssignableFrom (type) && type != typeof (GameObject));
	}

	private static string Text (object value) {
		if (value is Array array)
			return "[" + string.Join (", ", array.Cast<object> ().Select (Text)) + "]";
		if (value is float number)
			return number.ToString ("0.###", CultureInfo.InvariantCulture);
		return value == null ? "none" : value.ToString ();
	}
}
