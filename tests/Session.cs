using System;
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the window through the example's host, as a user would: the statics that the window
/// keeps between openings are set back first, so each test starts from the same view.
/// </summary>
public class Session
{
	public readonly EditorHost mHost = new EditorHost(TextWriter.Null);

	public static Session Open(string select = "Panel")
	{
		if (EditorWindow.focusedWindow != null)
			EditorWindow.focusedWindow.Close();
		Selection.activeGameObject = null;
		UVEditorPro.mViewScaleGui = 0;
		UVEditorPro_TextureView.mPan = UVEditorPro_TextureView.mPanLerp = Vector2.zero;
		UVEditorPro_TextureView.ShowTarget(false);
		Session s = new Session();
		s.Run("menu Window/UV Editor Pro");
		if (select != null)
			s.Run("select " + select);
		return s;
	}

	public void Run(params string[] lines)
	{
		foreach (string line in lines)
			mHost.Run(line);
	}

	public Mesh mMesh { get { return Selection.activeGameObject.GetComponent<MeshFilter>().sharedMesh; } }

	public DrawCall Find(string kind, string text)
	{
		return DisplayList.window.FirstOrDefault(d => d.kind == kind && d.text != null && d.text.StartsWith(text));
	}

	/// <summary>Where a UV shows in the window, from the texture view's corner in the last repaint.</summary>
	public Vector2 At(Vector2 uv)
	{
		Rect view = DisplayList.window.First(d => d.kind == "Texture" && d.text.Contains(" uv(")).rect;
		return new Vector2(view.x, view.y) + UVEditorPro_TextureView.GetTexturePositionGivingPosInUV(uv);
	}

	public void Click(Vector2 p, bool shift = false)
	{
		string s = shift ? " shift" : "";
		Run("down " + p.x + " " + p.y + s, "up " + p.x + " " + p.y + s);
	}

	public void Press(string text)
	{
		Rect r = Find("Button", text).rect;
		Click(new Vector2(r.x + r.width / 2, r.y + r.height / 2));
	}

	public void Drag(Vector2 from, Vector2 to, string button = "")
	{
		Run(button + "down " + from.x + " " + from.y, button + "drag " + to.x + " " + to.y, button + "up " + to.x + " " + to.y);
	}

	public int[] Selected { get { return UVEditorPro.GetVertexSelection().mSelectedVertexList.ToArray(); } }

	public DrawCall[] Lines(Color c) { return DisplayList.window.Where(d => d.kind == "Line" && d.color.Equals(c)).ToArray(); }

	public static void Near(Vector2 expected, Vector2 actual, float tolerance = 0.005f)
	{
		Assert.True(Vector2.Distance(expected, actual) < tolerance, "expected " + expected + ", got " + actual);
	}
}
