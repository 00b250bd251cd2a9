// The start: plays the Unity Editor's part for the window, and no more. It builds a small scene,
// runs the menu item, feeds mouse and key events to the window and the scene view, runs the
// scene's gizmo pass and prints what the window shows. Commands come one a line from the file
// named on the command line, or from standard input; README.md lists them.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEditor;
using UnityEngine;

public class EditorHost
{
	/// <summary>Editor ticks after each command, enough for the eased zoom and pan to settle.</summary>
	public const int mTicks = 200;

	readonly TextWriter mOut;
	readonly GameObject[] mScene;
	readonly SceneView mSceneView = new SceneView();
	Vector2 mMouse;

	public EditorHost(TextWriter output)
	{
		mOut = output;
		// Select uses the first object with a matching name, and "Empty" has no MeshFilter, so
		// selecting it makes "uv" print "no mesh selected".
		mScene = new GameObject[] { Panel(), Plain(), new GameObject("Empty") };
	}

	static void Main(string[] args)
	{
		EditorHost host = new EditorHost(Console.Out);
		// The first argument names a command file; with no argument, commands come from standard
		// input.
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		string line;
		while ((line = input.ReadLine()) != null)
		{
			// The '#' test is on the untrimmed line, so only a '#' in the first column marks a
			// comment line.
			if (line.Trim().Length > 0 && !line.StartsWith("#"))
				host.Run(line.Trim());
		}
	}

	/// <summary>Two quads side by side, one submesh and one material each.</summary>
	static GameObject Panel()
	{
		Mesh mesh = new Mesh();
		mesh.name = "Panel";
		// The left quad spans x from -1.2 to -0.2 and the right quad spans x from 0.2 to 1.2; in
		// scene-view pixels (200 + 100x, 200 - 100y), vertex 0 at (-1.2, -0.5) shows at (80, 250).
		mesh.vertices = new Vector3[] {
			new Vector3(-1.2f, -0.5f, 0), new Vector3(-1.2f, 0.5f, 0), new Vector3(-0.2f, 0.5f, 0), new Vector3(-0.2f, -0.5f, 0),
			new Vector3(0.2f, -0.5f, 0), new Vector3(0.2f, 0.5f, 0), new Vector3(1.2f, 0.5f, 0), new Vector3(1.2f, -0.5f, 0) };
		mesh.uv = new Vector2[] {
			new Vector2(0.25f, 0.25f), new Vector2(0.25f, 0.75f), new Vector2(0.75f, 0.75f), new Vector2(0.75f, 0.25f),
			new Vector2(0.125f, 0.25f), new Vector2(0.125f, 0.75f), new Vector2(0.875f, 0.75f), new Vector2(0.875f, 0.25f) };
		// The second UV channel keeps the quads apart: the left quad lies in 0.1 to 0.4 on both
		// axes and the right quad in 0.6 to 0.9 on u.
		mesh.uv2 = new Vector2[] {
			new Vector2(0.1f, 0.1f), new Vector2(0.1f, 0.4f), new Vector2(0.4f, 0.4f), new Vector2(0.4f, 0.1f),
			new Vector2(0.6f, 0.1f), new Vector2(0.6f, 0.4f), new Vector2(0.9f, 0.4f), new Vector2(0.9f, 0.1f) };
		mesh.subMeshCount = 2;
		mesh.SetTriangles(new int[] { 0, 1, 2, 0, 2, 3 }, 0);
		// Submesh 0 uses vertices 0 to 3 and submesh 1 uses vertices 4 to 7, each quad drawn as
		// two triangles that share a diagonal.
		mesh.SetTriangles(new int[] { 4, 5, 6, 4, 6, 7 }, 1);
		// Materials follow submesh order: a 256x256 texture for submesh 0 and a 128x64 texture for
		// submesh 1.
		return MakeObject("Panel", mesh, MakeMaterial("Left", MakeTexture("left_256", 256, 256)), MakeMaterial("Right", MakeTexture("right_128x64", 128, 64)));
	}

	/// <summary>A quad whose material has no texture.</summary>
	static GameObject Plain()
	{
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] { new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0), new Vector3(1, 0, 0) };
		mesh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
		mesh.subMeshCount = 1;
		mesh.SetTriangles(new int[] { 0, 1, 2, 0, 2, 3 }, 0);
		return MakeObject("Plain", mesh, MakeMaterial("Plain", null));
	}

	static GameObject MakeObject(string name, Mesh mesh, params Material[] materials)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		go.AddComponent<MeshRenderer>().sharedMaterials = materials;
		return go;
	}

	static Material MakeMaterial(string name, Texture texture)
	{
		Material m = new Material();
		m.name = name;
		m.mainTexture = texture;
		return m;
	}

	static Texture2D MakeTexture(string name, int width, int height)
	{
		Texture2D t = new Texture2D(width, height, TextureFormat.RGBA32, false);
		t.name = name;
		return t;
	}

	/// <summary>Carries out one command, then runs the editor's loop.</summary>
	public void Run(string line)
	{
		mOut.WriteLine("> " + line);
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// The rest is everything after the command word, with its inner spaces kept, so an object
		// name may contain spaces.
		string rest = line.Substring(w[0].Length).Trim();
		// A trailing "shift" sets the modifier for mouse and scene clicks, as in "down 10 20
		// shift".
		bool shift = w[w.Length - 1] == "shift";
		// The window is taken before the command runs, so "close" acts on the window that was
		// focused when the command began.
		EditorWindow window = EditorWindow.focusedWindow;
		switch (w[0])
		{
			case "menu": Menu(rest); break;
			case "select":
				GameObject go = Array.Find(mScene, o => o.name == rest);
				// "select" with no name clears the selection, while an unknown name leaves the
				// current selection unchanged.
				if (go == null && rest.Length > 0)
					mOut.WriteLine("no object named " + rest);
				else
					Selection.activeGameObject = go;
				break;
			case "down": Mouse(EventType.MouseDown, 0, w, shift); break;
			case "drag": Mouse(EventType.MouseDrag, 0, w, shift); break;
			case "up": Mouse(EventType.MouseUp, 0, w, shift); break;
			case "rdown": Mouse(EventType.MouseDown, 1, w, shift); break;
			case "rdrag": Mouse(EventType.MouseDrag, 1, w, shift); break;
			case "rup": Mouse(EventType.MouseUp, 1, w, shift); break;
			case "wheel": Send(new Event { type = EventType.ScrollWheel, mousePosition = mMouse, delta = new Vector2(0, Number(w[1])) }); break;
			case "type":
				foreach (char c in rest)
					Send(new Event { type = EventType.KeyDown, character = c });
				break;
			case "backspace": Send(new Event { type = EventType.KeyDown, keyCode = KeyCode.Backspace }); break;
			case "sceneclick":
				// A right-button MouseUp in scene-view pixels goes straight to the scene delegate
				// and never passes through the window.
				Event.current = new Event { type = EventType.MouseUp, button = 1, mousePosition = new Vector2(Number(w[1]), Number(w[2])), shift = shift };
				if (SceneView.onSceneGUIDelegate != null)
					SceneView.onSceneGUIDelegate(mSceneView);
				break;
			case "screen":
				// These are the draw calls recorded by the last Repaint, which came from the tick
				// loop after the previous command.
				foreach (DrawCall d in DisplayList.window)
					mOut.WriteLine(d);
				break;
			case "uv": PrintUV(); break;
			case "gizmos":
				DisplayList.gizmos.Clear();
				if (Selection.activeGameObject != null)
					foreach (MonoBehaviour b in Selection.activeGameObject.GetComponents<MonoBehaviour>())
						Message(b, "OnDrawGizmosSelected");
				foreach (DrawCall d in DisplayList.gizmos)
					mOut.WriteLine(d);
				break;
			case "close":
				if (window != null)
					window.Close();
				break;
			default: mOut.WriteLine("unknown command: " + w[0]); break;
		}
		// The loop follows every command, unknown ones too, and stops early if the window closes;
		// each Repaint clears and rebuilds the window's display list at the last mouse position.
		for (int i = 0; i < mTicks && EditorWindow.focusedWindow != null; i++)
		{
			Message(EditorWindow.focusedWindow, "Update");
			Send(new Event { type = EventType.Repaint, mousePosition = mMouse });
		}
	}

	/// <summary>Runs the static method marked with that menu path, as the editor's menu does.</summary>
	void Menu(string path)
	{
		// The first static method, public or not, whose menu path matches exactly is invoked with
		// no arguments.
		foreach (Type t in typeof(UVEditorPro).Assembly.GetTypes())
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				MenuItem item = m.GetCustomAttribute<MenuItem>();
				if (item != null && item.menuItem == path)
				{
					m.Invoke(null, null);
					return;
				}
			}
		mOut.WriteLine("no menu item " + path);
	}

	void Mouse(EventType type, int button, string[] w, bool shift)
	{
		Vector2 p = new Vector2(Number(w[1]), Number(w[2]));
		// The delta is measured from the previous pointer position: "down 10 10" followed by "drag
		// 30 15" gives a delta of (20, 5).
		Send(new Event { type = type, button = button, mousePosition = p, delta = p - mMouse, shift = shift });
		mMouse = p;
	}

	void Send(Event e)
	{
		// When no window is focused, the event is dropped.
		if (EditorWindow.focusedWindow != null)
			EditorWindow.focusedWindow.SendEvent(e);
	}

	void PrintUV()
	{
		MeshFilter filter = Selection.activeGameObject == null ? null : Selection.activeGameObject.GetComponent<MeshFilter>();
		if (filter == null)
		{
			mOut.WriteLine("no mesh selected");
			return;
		}
		Vector2[] uv = filter.sharedMesh.uv;
		Vector2[] uv2 = filter.sharedMesh.uv2;
		for (int i = 0; i < uv.Length; i++)
			mOut.WriteLine(i + " uv " + uv[i] + (i < uv2.Length ? " uv2 " + uv2[i] : ""));
	}

	/// <summary>
	/// The invariant culture makes '.' the decimal separator whatever the machine's locale.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Calls a message method such as Update by name, logging what it throws as the editor does.</summary>
	static void Message(object target, string method)
	{
		try
		{
			// A missing method is skipped; only exceptions thrown inside the invoked method are
			// caught, and they are logged so the command loop keeps running.
			target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, null);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogException(e.InnerException);
		}
	}
}
