/*
 * Xunit tests that drive the UV editor window through a Session helper, as its editor host would.
 * Each test opens a session and feeds it clicks, drags, key presses, scene-view clicks and gizmo
 * passes. It then checks what the stubs recorded in DisplayList, the selected vertex indices and
 * fresh copies of the mesh's UV arrays. Most UV screen positions come from s.At, so expectations
 * are mostly in UV units.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;

/// <summary>One test a job, each through the window as the example's host runs it.</summary>
public class JobTests
{
	/// <summary>
	/// Wireframe colour: tests count and measure lines of this colour as triangle edges.
	/// </summary>
	static readonly Color Green = new Color(0, 1, 0, 1);

	[Fact]
	public void MenuItemOpensTheWindowWithHeaderIconsAndSceneHook()
	{
		Session s = Session.Open(null);
		Assert.NotNull(s.Find("Label", "UV Editor Pro   - v3.1"));
		Assert.All(UVEditorPro.mIcon.Values, icon => Assert.NotNull(icon));
		Assert.NotNull(UVEditorPro.mVertexSelected);
		// The window registers a method of its own as the scene-view delegate.
		Assert.Same(EditorWindow.focusedWindow, SceneView.onSceneGUIDelegate.Target);

		// A script reload clears the statics while the window stays open.
		UVEditorPro.mWindow = null;
		UVEditorPro.mIcon = null;
		UVEditorPro.mUndo = null;
		UVEditorPro.mSelectedVertexList = null;
		SceneView.onSceneGUIDelegate = null;
		// The select and the scene click after the reset must rebuild the window's state and scene
		// hook.
		s.Run("select Panel", "sceneclick 80 150");
		Assert.NotNull(s.Find("Label", "Mesh Vertex: 8"));
		Assert.Equal(new[] { 1 }, s.Selected);
	}

	[Fact]
	public void WindowFollowsTheSelection()
	{
		Session s = Session.Open();
		GameObject panel = Selection.activeGameObject;
		Assert.NotNull(s.Find("Label", "Mesh Vertex: 8"));
		Assert.NotNull(s.Find("Label", "Mesh Triangles: 4"));
		Assert.NotNull(s.Find("Button", "Left"));
		Assert.NotNull(s.Find("Button", "Right"));
		Assert.NotNull(s.Find("Texture", "left_256"));
		// Six lines are two triangles at three edges each while the mesh has four, so only the
		// first material's submesh is drawn.
		Assert.Equal(6, s.Lines(Green).Length);
		Assert.NotNull(panel.GetComponent<ScriptForGizmo>());

		s.Run("select Plain");
		// The gizmo component follows the selection: it leaves the old object and is added to the
		// new one.
		Assert.Null(panel.GetComponent<ScriptForGizmo>());
		Assert.NotNull(Selection.activeGameObject.GetComponent<ScriptForGizmo>());
		Assert.NotNull(s.Find("Label", "No Texture on this object"));

		s.Run("select Empty");
		Assert.NotNull(s.Find("Label", "View Scale"));
		Assert.NotNull(s.Find("Slider", ""));
		Assert.Null(s.Find("Label", "Mesh Vertex"));
		Assert.Null(s.Find("Button", "Restaure initial UVs"));

		// A mesh filter with no mesh, beside a renderer with materials.
		GameObject bare = new GameObject("Bare");
		bare.AddComponent<MeshFilter>();
		bare.AddComponent<MeshRenderer>().sharedMaterials = panel.GetComponent<Renderer>().sharedMaterials;
		Selection.activeGameObject = bare;
		s.Run("screen", "sceneclick 80 150");
		Assert.NotNull(s.Find("Label", "View Scale"));
		Assert.Null(s.Find("Button", "Restaure initial UVs"));
	}

	[Fact]
	public void UVButtonsChooseTheChannelShownAndEdited()
	{
		Session s = Session.Open();
		Vector2[] uv = s.mMesh.uv, uv2 = s.mMesh.uv2;
		s.Press("UV2");
		Vector2 p = s.At(uv2[0]);
		// A 51-pixel drag is expected to move 0.2 in UV, i.e. 255 pixels per UV unit, as UVToGUI's
		// (size - 1) * scale gives for a 256-pixel texture at scale 1.
		s.Drag(p, p + new Vector2(51, 0));
		Session.Near(uv2[0] + new Vector2(0.2f, 0), s.mMesh.uv2[0]);
		Assert.Equal(uv[0], s.mMesh.uv[0]);

		s.Press("UV");
		p = s.At(uv[1]);
		// Dragging down lowers v, since the view flips v.
		s.Drag(p, p + new Vector2(0, 51));
		Session.Near(uv[1] - new Vector2(0, 0.2f), s.mMesh.uv[1]);
	}

	/// <summary>Length of the first wireframe edge, from vertex 0 to vertex 1.</summary>
	static float Span(Session s)
	{
		Vector3[] p = s.Lines(Green)[0].points;
		return Vector2.Distance(p[0], p[1]);
	}

	[Fact]
	public void ViewScaleTextureScaleWheelPanAndCenter()
	{
		Session s = Session.Open();
		float span = Span(s), zoom = MathF.Pow(2, 1.5f);
		s.Click(new Vector2(425, 125));
		Assert.Equal(span * zoom, Span(s), 2.0);
		s.Click(new Vector2(555, 125));
		Assert.Equal(span, Span(s), 0.1);

		s.Click(new Vector2(425, 145));
		Assert.Equal(span * zoom, Span(s), 0.1);
		s.Click(new Vector2(555, 145));
		Assert.Equal(span, Span(s), 0.1);

		s.Run("wheel -30");
		Assert.Equal(span * 8, Span(s), 0.1);
		s.Click(new Vector2(555, 145));

		Vector3 start = s.Lines(Green)[0].points[0];
		// A right-button drag by (64, 32) pans the wireframe by the same pixels; Center then puts
		// it back.
		s.Drag(new Vector2(150, 600), new Vector2(214, 632), "r");
		Session.Near(start + new Vector3(64, 32, 0), s.Lines(Green)[0].points[0], 1);
		s.Press("Center");
		Session.Near(start, s.Lines(Green)[0].points[0], 0.1f);
	}

	[Fact]
	public void SelectUVsByClickShiftClickEmptyClickAndBox()
	{
		Session s = Session.Open();
		Vector2[] uv = s.mMesh.uv;
		s.Click(s.At(uv[0]));
		Assert.Equal(new[] { 0 }, s.Selected);
		s.Click(s.At(uv[2]), true);
		Assert.Equal(new[] { 0, 2 }, s.Selected);
		s.Click(s.At(uv[2]));
		Assert.Equal(new[] { 0 }, s.Selected);
		s.Click(s.At(new Vector2(0.5f, 0.5f)));
		Assert.Empty(s.Selected);

		Vector2 from = s.At(new Vector2(0.6f, 0.9f)), to = s.At(new Vector2(0.8f, 0.1f));
		s.Run("down " + from.x + " " + from.y, "drag " + to.x + " " + to.y);
		// While dragging, the box is a translucent black fill; at 255 pixels per UV unit it is
		// about 51 by 204 pixels.
		Assert.Contains(DisplayList.window, d => d.color.Equals(new Color(0, 0, 0, 0.3f)) && d.rect.width > 40 && d.rect.height > 150);
		s.Run("up " + to.x + " " + to.y);
		Assert.Equal(new[] { 2, 3 }, s.Selected.OrderBy(i => i));
	}

	[Fact]
	public void RightClickInSceneSelectsTheNearestVertex()
	{
		Session s = Session.Open();
		// Under the stub camera, pixel (85, 150) is world (-1.15, 0.5); shift adds to the
		// selection instead of replacing it.
		s.Run("sceneclick 85 150");
		Assert.Equal(new[] { 1 }, s.Selected);
		s.Run("sceneclick 175 150 shift");
		Assert.Equal(new[] { 1, 2 }, s.Selected);
	}

	[Fact]
	public void MoveToolDragsTheSelectedUVs()
	{
		Session s = Session.Open();
		Vector2[] uv = s.mMesh.uv;
		s.Click(s.At(uv[0]));
		s.Click(s.At(uv[1]), true);
		s.Drag(s.At(uv[1]), s.At(uv[1]) + new Vector2(51, 0));
		Session.Near(uv[0] + new Vector2(0.2f, 0), s.mMesh.uv[0]);
		Session.Near(uv[1] + new Vector2(0.2f, 0), s.mMesh.uv[1]);
		Assert.Equal(uv[2], s.mMesh.uv[2]);
	}

	[Fact]
	public void RotateToolTurnsAboutThePivotWhichCanBeMoved()
	{
		Session s = Session.Open();
		s.Press("icon_rotate_on");
		Vector2 pivot = s.At(new Vector2(0.5f, 0.5f));
		// The pivot marker is a red 4x4 fill whose corner sits 2 pixels up and left of the pivot
		// point.
		Assert.Contains(DisplayList.window, d => d.kind == "Texture" && d.color.Equals(Color.red) && Vector2.Distance(new Vector2(d.rect.x + 2, d.rect.y + 2), pivot) < 2);

		Vector2 p = s.At(s.mMesh.uv[0]);
		s.Drag(p, p + new Vector2(90, 0));
		Session.Near(new Vector2(0.75f, 0.25f), s.mMesh.uv[0], 0.01f);

		s.Drag(pivot, pivot - new Vector2(64, 0));
		// 64 pixels is about 0.25 in UV, so the pivot moves from (0.5, 0.5) to (0.25, 0.5).
		Session.Near(new Vector2(0.25f, 0.5f), UVEditorPro_TextureView.mTarget);
		p = s.At(s.mMesh.uv[1]);
		s.Drag(p, p + new Vector2(90, 0));
		Session.Near(new Vector2(0, 0.5f), s.mMesh.uv[1], 0.01f);

		// On the 128x64 texture the turn is a circle in pixels, not in UV.
		s.Press("Right");
		Vector2 before = s.mMesh.uv[5], centre = UVEditorPro_TextureView.mTarget;
		p = s.At(before);
		s.Drag(p, p + new Vector2(89, 0));
		Vector2 after = s.mMesh.uv[5];
		Vector2 scale = new Vector2(128, 64);
		// Offsets from the pivot in texture pixels; equal lengths and Atan2(cross, dot) of 90
		// degrees show a quarter turn in pixel space.
		Vector2 a = new Vector2((before.x - centre.x) * scale.x, (before.y - centre.y) * scale.y);
		Vector2 b = new Vector2((after.x - centre.x) * scale.x, (after.y - centre.y) * scale.y);
		Assert.Equal(Vector2.Distance(a, Vector2.zero), Vector2.Distance(b, Vector2.zero), 0.5);
		Assert.Equal(90, MathF.Atan2(a.x * b.y - a.y * b.x, a.x * b.x + a.y * b.y) * Mathf.Rad2Deg, 1.0);
	}

	[Fact]
	public void ScaleToolScalesFromThePivot()
	{
		Session s = Session.Open();
		s.Press("icon_scale_on");
		Vector2 p = s.At(s.mMesh.uv[0]);
		s.Drag(p, p + new Vector2(50, 0));
		Session.Near(Vector2.zero, s.mMesh.uv[0], 0.01f);
		Assert.Equal(new Vector2(0.25f, 0.75f), s.mMesh.uv[1]);
	}

	[Fact]
	public void AlignLeftRightTopBottom()
	{
		Session s = Session.Open();
		Vector2[] uv = s.mMesh.uv;
		s.Click(s.At(uv[0]));
		// With one vertex selected, the left-align button is drawn in its off state.
		s.Press("icon_align_left_off");
		Assert.Equal(uv, s.mMesh.uv);

		s.Click(s.At(uv[2]), true);
		s.Press("icon_align_left_on");
		s.Press("icon_align_top_on");
		Assert.Equal(new Vector2(0.25f, 0.75f), s.mMesh.uv[0]);
		Assert.Equal(new Vector2(0.25f, 0.75f), s.mMesh.uv[2]);

		// Vertices 0, 1 and 2 now stand at (0.25, 0.75); a click there takes 0, the first listed.
		s.Click(s.At(uv[3]));
		s.Click(s.At(new Vector2(0.25f, 0.75f)), true);
		s.Press("icon_align_down_on");
		s.Press("icon_align_right_on");
		Assert.Equal(new Vector2(0.75f, 0.25f), s.mMesh.uv[3]);
		Assert.Equal(new Vector2(0.75f, 0.25f), s.mMesh.uv[0]);
	}

	/// <summary>Clicks a text field and replaces its text.</summary>
	static void Type(Session s, string field, string text)
	{
		// Fields are told apart by draw order: the first recorded TextField is UV.X and the second
		// UV.Y.
		DrawCall f = DisplayList.window.Where(d => d.kind == "TextField").ElementAt(field == "UV.X" ? 0 : 1);
		s.Click(new Vector2(f.rect.x + 5, f.rect.y + 5));
		// One backspace per shown character empties the focused field, which keeps its own text,
		// before typing.
		foreach (char c in f.text)
			s.Run("backspace");
		s.Run("type " + text);
	}

	[Fact]
	public void OneVertexSelectedTakesTypedUVAndApply()
	{
		Session s = Session.Open();
		s.Click(s.At(s.mMesh.uv[0]));
		Assert.Null(s.Find("Button", "Apply"));
		Type(s, "UV.X", "0.5");
		Type(s, "UV.Y", "0.625");
		s.Press("Apply");
		Assert.Equal(new Vector2(0.5f, 0.625f), s.mMesh.uv[0]);

		// "0.5x" is not a number, so Apply is hidden and uv[0] keeps its value.
		Type(s, "UV.X", "0.5x");
		Assert.Null(s.Find("Button", "Apply"));
		s.Click(new Vector2(700, 10));
		Assert.Equal(new Vector2(0.5f, 0.625f), s.mMesh.uv[0]);
	}

	[Fact]
	public void UndoRedoAndRestaure()
	{
		Session s = Session.Open();
		Vector2[] uv = s.mMesh.uv;
		s.Drag(s.At(uv[0]), s.At(uv[0]) + new Vector2(51, 0));
		Vector2[] moved = s.mMesh.uv;
		Assert.NotEqual(uv, moved);
		s.Press("icon_undo_on");
		Assert.Equal(uv, s.mMesh.uv);
		s.Press("icon_redo_on");
		Assert.Equal(moved, s.mMesh.uv);
		s.Press("Restaure initial UVs");
		Assert.Equal(uv, s.mMesh.uv);
		Assert.NotNull(s.Find("Button", "icon_undo_on"));
	}

	[Fact]
	public void CopyAndSwapChannels()
	{
		Session s = Session.Open();
		Vector2[] uv = s.mMesh.uv, uv2 = s.mMesh.uv2;
		s.Press("Swap UV & UV2");
		// After Swap, uv holds the old uv2 and uv2 the old uv, so Copy UV2->UV gives back the old
		// uv; after Restaure, Copy UV->UV2 makes uv2 equal the original uv.
		Assert.Equal(uv2, s.mMesh.uv);
		Assert.Equal(uv, s.mMesh.uv2);
		s.Press("Copy UV2->UV");
		Assert.Equal(uv, s.mMesh.uv);
		s.Press("Restaure initial UVs");
		s.Press("Copy UV->UV2");
		Assert.Equal(uv, s.mMesh.uv2);
	}

	[Fact]
	public void MaterialButtonsChooseTheSubmesh()
	{
		Session s = Session.Open();
		s.Press("Right");
		Assert.NotNull(s.Find("Texture", "right_128x64"));
		Vector2 p = s.At(s.mMesh.uv[4]);
		Assert.Contains(s.Lines(Green), d => Vector2.Distance(d.points[0], p) < 2);
		s.Click(p);
		Assert.Equal(new[] { 4 }, s.Selected);

		// An empty material slot: its submesh has no texture to show.
		Material right = Selection.activeGameObject.GetComponent<Renderer>().sharedMaterials[1];
		GameObject holed = new GameObject("Holed");
		holed.AddComponent<MeshFilter>().sharedMesh = s.mMesh;
		holed.AddComponent<MeshRenderer>().sharedMaterials = new Material[] { null, right };
		Selection.activeGameObject = holed;
		s.Run("screen");
		Assert.NotNull(s.Find("Label", "No Texture on this object"));
		s.Press("Right");
		Assert.NotNull(s.Find("Texture", "right_128x64"));
	}

	/// <summary>
	/// The stub Gizmos stores a sphere's radius as invariant-culture text, so it is parsed back the
	/// same way.
	/// </summary>
	static float Radius(DrawCall d) { return float.Parse(d.text, CultureInfo.InvariantCulture); }

	[Fact]
	public void SceneGizmosMarkTheSelectionAndAllVertices()
	{
		Session s = Session.Open();
		// Under the stub camera, pixel (80, 250) is world ((80 - 200) / 100, (200 - 250) / 100) =
		// (-1.2, -0.5), where the magenta gizmo is expected.
		s.Run("sceneclick 80 250", "sceneclick 180 150 shift", "gizmos");
		Assert.Equal(2, DisplayList.gizmos.Count);
		Assert.Equal(Color.magenta, DisplayList.gizmos[0].color);
		Assert.Equal(new Vector3(-1.2f, -0.5f, 0), DisplayList.gizmos[0].points[0]);
		Assert.Equal(Color.red, DisplayList.gizmos[1].color);
		float radius = Radius(DisplayList.gizmos[0]);

		s.Click(new Vector2(30, 185));
		s.Run("gizmos");
		Assert.Equal(6, DisplayList.gizmos.Count(d => d.kind == "WireSphere" && d.color.Equals(Color.cyan)));

		s.Click(new Vector2(500, 205));
		s.Run("gizmos");
		Assert.True(Radius(DisplayList.gizmos.Last()) > 10 * radius);
	}

	[Fact]
	public void ClosingTakesTheGizmoComponentOff()
	{
		Session s = Session.Open();
		GameObject panel = Selection.activeGameObject;
		Assert.NotNull(panel.GetComponent<ScriptForGizmo>());
		s.Run("close");
		Assert.Null(panel.GetComponent<ScriptForGizmo>());
	}

	[Fact]
	public void DrawArrowDrawsItsHeadAtPosA()
	{
		// Handles records only while Event.current is a Repaint; the list is cleared by hand
		// because no SendEvent runs here.
		Event.current = new Event { type = EventType.Repaint };
		DisplayList.window.Clear();
		Vector2 posA = new Vector2(300, 200);
		UVEditorPro.DrawArrow(posA, new Vector2(30, 40), Color.red);
		DrawCall[] lines = DisplayList.window.Where(d => d.kind == "PolyLine").ToArray();
		// The shaft runs from posA to posA - (30, 40) = (270, 160).
		Assert.Equal(new Vector3[] { new Vector3(300, 200, 0), new Vector3(270, 160, 0) }, lines[0].points);
		Assert.All(lines.Skip(1).SelectMany(d => d.points), p => Assert.True(Vector2.Distance(posA, p) < 20.5f, "head point " + p));
	}
}
