// The player: a console program that plays the engine's part. It starts the game through the host handle, runs
// frames and takes typed commands, one a line, from standard input or from a file given as argument.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityHost;

public static class Program {
	static int Main(string[] args) {
		// Commands come from the file named by the first argument, else from standard input; each
		// command runs only after the first two frames.
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		Host.Start();
		Host.Frames(2);
		string line;
		// Each line runs in its own try, so a failing command prints its message after "!" and the
		// next line still runs; only quit, which makes Run return false, or the end of input stops
		// the loop before Host.Reset.
		while((line = input.ReadLine()) != null) {
			line = line.Trim();
			if(line == "" || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			try {
				if(!Run(line)) break;
			} catch(Exception e) {
				Console.WriteLine("! " + e.Message);
			}
		}
		Host.Reset();
		return 0;
	}

	public static bool Run(string line) {
		var parts = line.Split(' ', 2);
		string rest = parts.Length > 1 ? parts[1].Trim() : "";
		switch(parts[0]) {
			case "quit": return false;
			case "wait": Host.Seconds(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); break;
			case "click": Host.Click(Need(rest)); Host.Frames(1); break;
			case "drag": {
				var a = rest.Split(' ');
				// drag takes a path, then x and y parsed with the invariant culture; z is always
				// 0.
				Host.Drag(Need(a[0]), new Vector3(float.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(a[2], System.Globalization.CultureInfo.InvariantCulture), 0));
				break;
			}
			case "key": Host.Key(rest.Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k)).ToArray()); break;
			case "press": {
				var a = rest.Split(' ', 3);
				Call(Need(a[0]), a[1], a.Length > 2 ? a[2] : null);
				Host.Frames(1);
				break;
			}
			case "type": {
				var a = rest.Split(' ', 2);
				var field = Need(a[0]).GetComponent<UnityEngine.UI.InputField>();
				field.text = a.Length > 1 ? a[1] : "";
				break;
			}
			case "set": {
				var a = rest.Split(' ', 4);
				var c = Component(Need(a[0]), a[1]);
				var f = c.GetType().GetField(a[2], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
				if(f == null) throw new Exception("no field " + a[2]);
				f.SetValue(c, Convert(a.Length > 3 ? a[3] : "", f.FieldType));
				break;
			}
			case "show": Show(rest == "" ? null : Need(rest)); break;
			default: Console.WriteLine("! unknown command " + parts[0]); break;
		}
		return true;
	}

	static GameObject Need(string path) {
		var go = Host.Find(path);
		if(go == null) throw new Exception("no object " + path);
		return go;
	}

	static Component Component(GameObject go, string type) {
		var c = go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == type);
		if(c == null) throw new Exception("no component " + type + " on " + go.name);
		return c;
	}

	static object Convert(string value, Type type) {
		if(type.IsEnum) return Enum.Parse(type, value);
		if(type == typeof(string)) return value;
		// An object of the scene, as the inspector wires one: a path.
		if(type == typeof(GameObject)) return Need(value);
		if(typeof(Component).IsAssignableFrom(type)) return Need(value).GetComponent(type);
		return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
	}

	// Calls the handler as a scene button wired in the inspector does.
	static void Call(GameObject go, string method, string arg) {
		// The first component with a method of that name and arity (one parameter when an argument
		// is given, none otherwise) handles the call; an IEnumerator result is started as a
		// coroutine on it.
		foreach(var c in go.GetComponents<Component>()) {
			var m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
			if(m == null) continue;
			object[] a = arg == null ? new object[0] : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
			var r = m.Invoke(c, a);
			if(r is System.Collections.IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
			return;
		}
		throw new Exception("no handler " + method + " on " + go.name);
	}

	static void Show(GameObject root) {
		if(root == null) foreach(var r in Host.Roots()) Show(r.transform, Path(r.transform));
		else Show(root.transform, Path(root.transform));
	}

	static string Path(Transform t) => (t.parent == null ? "" : Path(t.parent)) + "/" + Step(t);

	// A step carries the index of same-named siblings, e.g. Tree[2].
	static string Step(Transform t) {
		var same = (t.parent == null ? Host.Roots().Select(g => g.transform) : t.parent.Cast<Transform>()).Where(x => x.name == t.name).ToList();
		return same.Count > 1 ? t.name + "[" + (same.IndexOf(t) + 1) + "]" : t.name;
	}

	static void Show(Transform t, string path) {
		// An inactive object is left out together with all its children, even active ones.
		if(!t.gameObject.activeSelf) return;
		string text = Text(t.gameObject);
		Console.WriteLine(text == null ? path : path + ": " + text.Replace("\n", " | "));
		// What a person hears: the sounds playing on this object.
		foreach(var c in t.gameObject.GetComponents<Component>())
			if(c is AudioSource a && a.isPlaying) Console.WriteLine(path + " plays " + (a.clip ? a.clip.name : "(no clip)") + (a.loop ? " looped" : "") + " at volume " + a.volume.ToString(System.Globalization.CultureInfo.InvariantCulture));
		foreach(Transform c in t) Show(c, path + "/" + Step(c));
	}

	// Reads the texts without asking GetComponent, which on a blank placeholder would make one.
	static string Text(GameObject go) {
		foreach(var c in go.GetComponents<Component>()) {
			if(c is UnityEngine.UI.Text ui) return ui.text;
			if(c is TMPro.TMP_Text tmp) return tmp.text;
			if(c is tk2dTextMesh tk) return tk.text;
			if(c is TextMesh tm) return tm.text;
		}
		return null;
	}
}
