// Plain stand-in for the UnityEngine members that this editor extension calls, written from the
// code's own calls so that it builds and runs outside the Unity Editor. It is not Unity's code.
// The math types compute for real; meshes and game objects are plain data; GUI controls answer
// Event.current, and what they draw is recorded in DisplayList.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0, 0); } }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		/// <summary>
		/// Compares components exactly, unlike Unity, whose Vector2 == also counts nearly equal
		/// vectors as equal.
		/// </summary>
		public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector2 v && v == this; }
		public override int GetHashCode() { return HashCode.Combine(x, y); }

		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		public static float Distance(Vector2 a, Vector2 b) { return MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp(t, 0, 1); return a + (b - a) * t; }

		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.###}, {1:0.###})", x, y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public Vector3 normalized { get { float m = MathF.Sqrt(x * x + y * y + z * z); return m > 1e-5f ? this / m : zero; } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.###}, {1:0.###}, {2:0.###})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		/// <summary>Rotation of angle degrees about axis.</summary>
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			float h = angle * Mathf.Deg2Rad * 0.5f;
			float s = MathF.Sin(h);
			return new Quaternion(n.x * s, n.y * s, n.z * s, MathF.Cos(h));
		}

		/// <summary>Degrees about z, then x, then y.</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
		}
	}

	public struct Matrix4x4
	{
		Vector3 mColumnX, mColumnY, mColumnZ, mTranslation;

		/// <summary>Translation, rotation and scale: a point is scaled, then rotated, then moved.</summary>
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Matrix4x4 m = new Matrix4x4();
			m.mColumnX = q * new Vector3(s.x, 0, 0);
			m.mColumnY = q * new Vector3(0, s.y, 0);
			m.mColumnZ = q * new Vector3(0, 0, s.z);
			m.mTranslation = pos;
			return m;
		}

		public Vector3 MultiplyPoint(Vector3 p)
		{
			return mColumnX * p.x + mColumnY * p.y + mColumnZ * p.z + mTranslation;
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = MathF.PI / 180f;
		public const float Rad2Deg = 180f / MathF.PI;

		public static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0, 1); }
		public static float Floor(float f) { return MathF.Floor(f); }
		public static float Abs(float f) { return MathF.Abs(f); }
		public static float Pow(float f, float p) { return MathF.Pow(f, p); }
		public static float Atan2(float y, float x) { return MathF.Atan2(y, x); }
		public static float Min(float a, float b) { return a < b ? a : b; }
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public float xMin { get { return x; } }
		public float yMax { get { return y + height; } }

		public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }

		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", x, y, width, height); }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }
		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color cyan { get { return new Color(0, 1, 1); } }
		public static Color magenta { get { return new Color(1, 0, 1); } }

		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a); }
	}

	public class Object
	{
		static int sNextID = 1;
		readonly int mID = sNextID++;

		public string name { get; set; }

		public int GetInstanceID() { return mID; }

		/// <summary>Takes a component off its game object; null is ignored.</summary>
		public static void DestroyImmediate(Object obj)
		{
			// Only components are handled, unlike Unity, which destroys any object; a game object
			// passed here is left as it is.
			if (obj is Component c && c.gameObject != null)
			{
				c.gameObject.mComponents.Remove(c);
				c.gameObject = null;
			}
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();

		public Transform transform { get; } = new Transform();

		public GameObject(string name) { this.name = name; transform.gameObject = this; }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			mComponents.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			T[] all = GetComponents<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			return mComponents.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
	}

	public class MonoBehaviour : Component
	{
	}

	public class Transform : Component
	{
		public Vector3 position;

		/// <summary>
		/// Adds the position only, unlike Unity, which also applies the transform's rotation and
		/// scale.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p) { return position + p; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		/// <summary>
		/// Returns the shared mesh itself, unlike Unity, which makes and assigns a copy the first
		/// time mesh is read; edits through mesh here reach every holder of the shared mesh.
		/// </summary>
		public Mesh mesh { get { return sharedMesh; } }
	}

	public class Renderer : Component
	{
		public Material[] sharedMaterials { get; set; } = new Material[0];
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureScale { get; set; } = new Vector2(1, 1);
		public Vector2 mainTextureOffset { get; set; }
	}

	/// <summary>The array properties hand out and take in copies, as Unity's do.</summary>
	public class Mesh : Object
	{
		Vector3[] mVertices = new Vector3[0];
		Vector2[] mUV = new Vector2[0];
		Vector2[] mUV2 = new Vector2[0];
		List<int[]> mSubMeshes = new List<int[]>();

		public Vector3[] vertices { get { return (Vector3[])mVertices.Clone(); } set { mVertices = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])mUV.Clone(); } set { mUV = (Vector2[])value.Clone(); } }
		public Vector2[] uv2 { get { return (Vector2[])mUV2.Clone(); } set { mUV2 = (Vector2[])value.Clone(); } }
		public int vertexCount { get { return mVertices.Length; } }

		public int subMeshCount
		{
			get { return mSubMeshes.Count; }
			// Only grows the list, unlike Unity, where a smaller count drops the trailing
			// submeshes.
			set { while (mSubMeshes.Count < value) mSubMeshes.Add(new int[0]); }
		}

		/// <summary>Every submesh's triangles, in submesh order.</summary>
		public int[] triangles
		{
			get
			{
				List<int> all = new List<int>();
				foreach (int[] t in mSubMeshes) all.AddRange(t);
				return all.ToArray();
			}
		}

		public void SetTriangles(int[] triangles, int submesh) { mSubMeshes[submesh] = (int[])triangles.Clone(); }

		/// <summary>Throws for a submesh index out of range.</summary>
		public int[] GetTriangles(int submesh) { return (int[])mSubMeshes[submesh].Clone(); }
	}

	public enum TextureFormat { Alpha8, RGB24, RGBA32, ARGB32, BGRA32, DXT1, DXT5 }

	public enum FilterMode { Point }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public FilterMode filterMode { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] mPixels;

		public TextureFormat format { get; }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			mPixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color c) { mPixels[y * width + x] = c; }
		public Color GetPixel(int x, int y) { return mPixels[y * width + x]; }
		/// <summary>
		/// Does nothing, unlike Unity, which uploads the pixel changes to the GPU.
		/// </summary>
		public void Apply() { }
	}

	public class GUIStyle
	{
	}

	public enum EventType { MouseDown, MouseUp, MouseDrag, KeyDown, ScrollWheel, Repaint, Used }

	public enum KeyCode { None, Backspace }

	public class Event
	{
		public static Event current;

		public EventType type;
		public int button;
		public Vector2 mousePosition;
		public Vector2 delta;
		public bool shift;
		public char character;
		public KeyCode keyCode;

		public void Use() { type = EventType.Used; }
	}

	/// <summary>One thing drawn: its kind, where (rect, or points for lines and spheres), what, and in which colour.</summary>
	public class DrawCall
	{
		public string kind;
		public Rect rect;
		public Vector3[] points;
		public string text;
		public Color color;

		public override string ToString()
		{
			string where = points == null ? rect.ToString() : string.Join(" ", Array.ConvertAll(points, p => p.ToString()));
			return kind + " " + where + (text == null ? "" : " \"" + text + "\"") + " " + color;
		}
	}

	/// <summary>What the window drew in its last repaint, and what the last gizmo pass drew.</summary>
	public static class DisplayList
	{
		public static List<DrawCall> window = new List<DrawCall>();
		public static List<DrawCall> gizmos = new List<DrawCall>();

		internal static bool IsRepaint { get { return Event.current != null && Event.current.type == EventType.Repaint; } }
	}

	public static class GUI
	{
		public static Color color = Color.white;

		static readonly Stack<Vector2> sGroups = new Stack<Vector2>();
		static Rect? sKeyboardRect;
		static string sKeyboardText;

		internal static Vector2 Origin { get { return sGroups.Count > 0 ? sGroups.Peek() : Vector2.zero; } }

		static Rect Place(Rect r) { return new Rect(r.x + Origin.x, r.y + Origin.y, r.width, r.height); }

		static void Record(string kind, Rect r, string text)
		{
			if (DisplayList.IsRepaint)
				DisplayList.window.Add(new DrawCall { kind = kind, rect = Place(r), text = text, color = color });
		}

		static bool Is(EventType type, Rect r)
		{
			Event e = Event.current;
			return e != null && e.type == type && e.button == 0 && Place(r).Contains(e.mousePosition);
		}

		/// <summary>
		/// Any left-button MouseUp inside the rect counts as a click, unlike Unity, whose buttons
		/// also need the press to have started on them.
		/// </summary>
		static bool Clicked(Rect r)
		{
			if (!Is(EventType.MouseUp, r))
				return false;
			Event.current.Use();
			return true;
		}

		static string NameOf(Texture t) { return t == null ? "null" : t.name; }

		public static void Label(Rect r, string text) { Record("Label", r, text); }

		public static bool Button(Rect r, string text) { Record("Button", r, text); return Clicked(r); }

		public static bool Button(Rect r, Texture image, GUIStyle style) { Record("Button", r, NameOf(image)); return Clicked(r); }

		public static bool Toggle(Rect r, bool value, string text)
		{
			Record("Toggle", r, (value ? "[x] " : "[ ] ") + text);
			return Clicked(r) ? !value : value;
		}

		/// <summary>A press or drag inside gives the value under the mouse.</summary>
		public static float HorizontalSlider(Rect r, float value, float left, float right)
		{
			Record("Slider", r, value.ToString("0.###", CultureInfo.InvariantCulture));
			if (Is(EventType.MouseDown, r) || Is(EventType.MouseDrag, r))
			{
				float t = (Event.current.mousePosition.x - Place(r).x) / r.width;
				Event.current.Use();
				return left + (right - left) * t;
			}
			return value;
		}

		/// <summary>A press inside gives it the keyboard, a press elsewhere takes it away; with the
		/// keyboard it keeps its own text, which key presses edit.</summary>
		public static string TextField(Rect r, string text)
		{
			Event e = Event.current;
			if (e != null && e.type == EventType.MouseDown && e.button == 0)
			{
				if (Place(r).Contains(e.mousePosition))
				{
					sKeyboardRect = Place(r);
					sKeyboardText = text;
					e.Use();
				}
				else if (sKeyboardRect.Equals(Place(r)))
					sKeyboardRect = null;
			}
			if (sKeyboardRect.Equals(Place(r)))
			{
				if (e != null && e.type == EventType.KeyDown)
				{
					if (e.keyCode == KeyCode.Backspace)
						sKeyboardText = sKeyboardText.Length > 0 ? sKeyboardText.Substring(0, sKeyboardText.Length - 1) : "";
					else
						sKeyboardText += e.character;
					e.Use();
				}
				text = sKeyboardText;
			}
			Record("TextField", r, text);
			return text;
		}

		/// <summary>
		/// Both scrollbars hand back value unchanged and record nothing, unlike Unity, where
		/// dragging them changes the value.
		/// </summary>
		public static float VerticalScrollbar(Rect r, float value, float size, float top, float bottom) { return value; }
		public static float HorizontalScrollbar(Rect r, float value, float size, float left, float right) { return value; }

		public static void BeginGroup(Rect r) { sGroups.Push(Origin + new Vector2(r.x, r.y)); }
		public static void EndGroup() { sGroups.Pop(); }

		public static void DrawTexture(Rect r, Texture image) { Record("Texture", r, NameOf(image)); }

		public static void DrawTextureWithTexCoords(Rect r, Texture image, Rect texCoords) { Record("Texture", r, NameOf(image) + " uv" + texCoords); }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		static void Record(string kind, string text, params Vector3[] points) { DisplayList.gizmos.Add(new DrawCall { kind = kind, points = points, text = text, color = color }); }

		public static void DrawLine(Vector3 from, Vector3 to) { Record("Line", null, from, to); }
		public static void DrawWireSphere(Vector3 centre, float radius) { Record("WireSphere", radius.ToString("0.####", CultureInfo.InvariantCulture), centre); }
		public static void DrawSphere(Vector3 centre, float radius) { Record("Sphere", radius.ToString("0.####", CultureInfo.InvariantCulture), centre); }
	}

	public static class Time
	{
		static readonly Stopwatch sClock = Stopwatch.StartNew();

		public static float time { get { return (float)sClock.Elapsed.TotalSeconds; } }
	}

	public static class Debug
	{
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.Error.WriteLine(e); }
	}
}
