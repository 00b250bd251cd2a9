/*
 * Tests for the UV editor window, driven through Session, which resets the window's statics, opens
 * it and clicks at window points worked out from UVs. They check that the manual UV fields follow
 * the edited channel, that reopening keeps one scene hook, the undo stack's ends and stored
 * copies, box selection within the drawable range, and texture-view conversions and pan dragging.
 */
using System.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on, and the mended faults.</summary>
public class RuleTests
{
	[Fact]
	public void ManualFieldsFollowUV2WhenItIsEdited()
	{
		Session s = Session.Open();
		Vector2[] uv2 = s.mMesh.uv2;
		s.Press("UV2");
		// Clicking where uv2[1] shows selects vertex 1, so the fields show its UV2 values, and
		// Apply stays hidden until something is edited.
		s.Click(s.At(uv2[1]));
		Assert.NotNull(s.Find("TextField", "0.1"));
		Assert.NotNull(s.Find("TextField", "0.4"));
		Assert.Null(s.Find("Button", "Apply"));

		DrawCall x = DisplayList.window.First(d => d.kind == "TextField");
		s.Click(new Vector2(x.rect.x + 5, x.rect.y + 5));
		// Typing 5 after the field's 0.1 gives 0.15, which Apply writes to the x of uv2[1].
		s.Run("type 5");
		s.Press("Apply");
		Assert.Equal(new Vector2(0.15f, 0.4f), s.mMesh.uv2[1]);
		// The UV channel keeps its value, so the edit changed only UV2.
		Assert.Equal(new Vector2(0.25f, 0.75f), s.mMesh.uv[1]);

		// The fields follow the channel, a deselect that leaves one UV, and a turn.
		s.Press("UV");
		Assert.NotNull(s.Find("TextField", "0.75"));
		Assert.Null(s.Find("Button", "Apply"));
		s.Run("sceneclick 180 150 shift", "sceneclick 80 150 shift");
		// After these two shift-clicks only vertex 2 stays selected.
		Assert.Equal(new[] { 2 }, s.Selected);
		Assert.Null(s.Find("Button", "Apply"));
		s.Press("icon_rotate_on");
		Vector2 p = s.At(s.mMesh.uv[2]);
		s.Drag(p, p + new Vector2(90, 0));
		// A 90-pixel drag in rotate mode moves uv[2], and Apply must still stay hidden.
		Assert.NotEqual(new Vector2(0.75f, 0.75f), s.mMesh.uv[2]);
		Assert.Null(s.Find("Button", "Apply"));
		s.Press("UV2");
		Assert.Null(s.Find("Button", "Apply"));

		s.Run("select");
		// Window statics persist between tests, so the selection is cleared and the manual UV
		// state is restored here.
		UVEditorPro.RestaureManualUV();
	}

	[Fact]
	public void MenuAgainOrReopeningKeepsOneSceneHookAndTheGizmo()
	{
		Session s = Session.Open();
		s.Run("menu Window/UV Editor Pro", "sceneclick 80 150");
		Assert.Equal(new[] { 1 }, s.Selected);

		s.Run("close", "menu Window/UV Editor Pro", "sceneclick 180 150", "gizmos");
		// After closing and reopening, the scene GUI delegate holds a single handler.
		Assert.Single(SceneView.onSceneGUIDelegate.GetInvocationList());
		Assert.Equal(new[] { 2 }, s.Selected);
		Assert.Equal(Color.magenta, DisplayList.gizmos.Single().color);
	}

	[Fact]
	public void UndoKeepsItsBoundsUndoneStatesAndCopies()
	{
		Vector2[] a = { new Vector2(0, 0) }, b = { new Vector2(1, 0) }, c = { new Vector2(2, 0) }, none = new Vector2[0];
		UVEditorPro_Undo undo = new UVEditorPro_Undo(a, none);
		Vector2[] uv = c, uv2 = none;
		undo.ApplyPrevious(ref uv, ref uv2);
		// With one stored state, ApplyPrevious leaves the very same array in place.
		Assert.Same(c, uv);

		undo.AddItem(b, none);
		undo.ApplyNext(ref uv, ref uv2);
		Assert.Same(c, uv);
		undo.ApplyPrevious(ref uv, ref uv2);
		Assert.Equal(a, uv);

		undo.AddItem(c, none);
		undo.Apply(ref uv, ref uv2, 0);
		Assert.Equal(a, uv);
		Assert.False(undo.IsNextAvailable());
		// Changing uv after Apply must not alter the stored state, as the later Apply(0) still
		// gives a.
		uv[0] = new Vector2(9, 9);
		undo.ApplyPrevious(ref uv, ref uv2);
		Assert.Equal(b, uv);
		undo.Apply(ref uv, ref uv2, 0);
		Assert.Equal(a, uv);
	}

	[Fact]
	public void BoxSelectionKeepsToTheDrawableRangeAndRecordedUVsComeBack()
	{
		Session s = Session.Open();
		UVEditorPro_SelectedVertex selection = UVEditorPro.GetVertexSelection();
		// With drawing starting at vertex 1 and mMaxVertexToDraw at 2, a zone over the whole unit
		// square selects only vertices 1 and 2.
		UVEditorPro.mStartVertexToDraw = 1;
		UVEditorPro.mMaxVertexToDraw = 2;
		selection.SetBoxVertexSelectionByZone(s.mMesh.uv, new Rect(0, 0, 1, 1));
		selection.AddBoxVertexSelectionToVertexSelection();
		Assert.Equal(new[] { 1, 2 }, s.Selected);
		UVEditorPro.mStartVertexToDraw = 0;

		s.Press("icon_rotate_on");
		Vector2[] uv = s.mMesh.uv;
		Vector2 p = s.At(uv[1]);
		// Dragging 40 pixels out and back before releasing must leave every UV equal to the
		// recorded array.
		s.Run("down " + p.x + " " + p.y, "drag " + (p.x + 40) + " " + p.y, "drag " + p.x + " " + p.y, "up " + p.x + " " + p.y);
		Assert.Equal(uv, s.mMesh.uv);
	}

	[Fact]
	public void TextureViewConversionsInvertEachOtherAndDragCountsFromItsStart()
	{
		foreach (Vector2 offset in new[] { new Vector2(-0.25f, -0.25f), new Vector2(0.5f, 0.5f), new Vector2(0.1f, -0.3f) })
		{
			// The scale is 512 by 256 for the negative offset and 128 by 64 otherwise.
			UVEditorPro_TextureView.mSizeScale = new Vector2(256, 128) / (offset.x < 0 ? 0.5f : 2f);
			UVEditorPro_TextureView.mOffsetZeroCornerTex = offset;
			Vector2 pixel = new Vector2(40, 30);
			Vector2 uv = UVEditorPro_TextureView.GetUVPositionGivingPosInTexture(pixel);
			// A nudge of 0.0001 to the UV must not move the result off the starting pixel.
			Assert.Equal(pixel, UVEditorPro_TextureView.GetTexturePositionGivingPosInUV(uv + new Vector2(0.0001f, -0.0001f)));
		}

		UVEditorPro_TextureView.mSizeRef = new Vector2(256, 128);
		// With a 256 by 128 view, x of 0, the full width and the full height count as outside.
		Assert.False(UVEditorPro_TextureView.IsInTexView(new Vector2(0, 10)));
		Assert.True(UVEditorPro_TextureView.IsInTexView(new Vector2(0.5f, 127.5f)));
		Assert.False(UVEditorPro_TextureView.IsInTexView(new Vector2(256, 10)));
		Assert.False(UVEditorPro_TextureView.IsInTexView(new Vector2(10, 128)));

		UVEditorPro_TextureView.mPan = new Vector2(0.1f, 0);
		UVEditorPro_TextureView.StartDrag();
		UVEditorPro_TextureView.Drag(new Vector2(0.2f, 0));
		UVEditorPro_TextureView.Drag(new Vector2(0.3f, 0.1f));
		// Drag sets pan to its start plus the given amount: 0.1 + 0.3 = 0.4 on x, and 0.1 on y.
		Assert.Equal(new Vector2(0.4f, 0.1f), UVEditorPro_TextureView.mPan);
	}
}
