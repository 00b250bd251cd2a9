// Plain stand-in for the UnityEditor members that this editor extension calls, written from the
// code's own calls so that it builds and runs outside the Unity Editor. It is not Unity's code.
// The scene view has a fixed camera looking down -z: world (x, y, z) shows at scene-view pixel
// (200 + 100 * x, 200 - 100 * y), and every handle size is 1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace UnityEditor
{
	[AttributeUsage(AttributeTargets.Method)]
	public class MenuItem : Attribute
	{
		public string menuItem;

		public MenuItem(string itemName) { menuItem = itemName; }
	}

	public class EditorWindow : UnityEngine.Object
	{
		static readonly List<EditorWindow> sOpen = new List<EditorWindow>();

		public static EditorWindow focusedWindow { get; private set; }

		public Rect position { get; set; }
		public bool autoRepaintOnSceneChange { get; set; }
		public bool wantsMouseMove { get; set; }

		/// <summary>The open window of that type, or a new one.</summary>
		public static EditorWindow GetWindow(Type t)
		{
			EditorWindow w = sOpen.Find(o => o.GetType() == t);
			if (w == null)
			{
				w = (EditorWindow)Activator.CreateInstance(t);
				sOpen.Add(w);
			}
			focusedWindow = w;
			return w;
		}

		/// <summary>The host repaints on its own loop.</summary>
		public void Repaint() { }

		/// <summary>Makes e the current event and runs OnGUI; a Repaint starts the display list afresh.</summary>
		public bool SendEvent(Event e)
		{
			Event.current = e;
			if (e.type == EventType.Repaint)
				DisplayList.window.Clear();
			try
			{
				Message("OnGUI");
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException);
			}
			return e.type == EventType.Used;
		}

		public void Close()
		{
			Message("OnDestroy");
			sOpen.Remove(this);
			if (focusedWindow == this)
				focusedWindow = null;
		}

		void Message(string method)
		{
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
		}
	}

	public static class Selection
	{
		public static GameObject activeGameObject { get; set; }
	}

	public enum Tool { None }

	public static class Tools
	{
		public static Tool current { get; set; }
	}

	public class SceneView
	{
		public delegate void OnSceneFunc(SceneView sceneView);

		/// <summary>Invoked by the host for each scene-view event.</summary>
		public static OnSceneFunc onSceneGUIDelegate;

		public static void RepaintAll() { }
	}

	public static class HandleUtility
	{
		public static Vector2 WorldToGUIPoint(Vector3 world) { return new Vector2(200 + 100 * world.x, 200 - 100 * world.y); }
		public static float GetHandleSize(Vector3 position) { return 1; }
	}

	public static class Handles
	{
		public static Color color = Color.white;

		static void Record(string kind, Vector3[] points)
		{
			if (!DisplayList.IsRepaint)
				return;
			Vector3 origin = GUI.Origin;
			DisplayList.window.Add(new DrawCall { kind = kind, points = Array.ConvertAll(points, p => p + origin), color = color });
		}

		public static void DrawLine(Vector3 from, Vector3 to) { Record("Line", new[] { from, to }); }
		public static void DrawAAPolyLine(float width, params Vector3[] points) { Record("PolyLine", points); }
	}

	public static class AssetDatabase
	{
		/// <summary>Reads the PNG at path, from the current directory, into a texture of the size
		/// its header gives; null when there is no such file.</summary>
		public static UnityEngine.Object LoadAssetAtPath(string path, Type type)
		{
			if (type != typeof(Texture2D) || !File.Exists(path))
				return null;
			byte[] png = File.ReadAllBytes(path);
			Texture2D t = new Texture2D(BigEndian(png, 16), BigEndian(png, 20), TextureFormat.RGBA32, false);
			t.name = Path.GetFileNameWithoutExtension(path);
			return t;
		}

		static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
	}
}
