/*
 * Holds the static state and conversions for the texture panel. DrawGUI sets the displayed size
 * mSizeScale from texture size × view scale × texture scale, draws the texture tiled to match the
 * material's tiling, and overlays the selection box, the single-vertex arrow and the vertex
 * points. Conversions between panel pixels and UV go through mSizeScale and mPan and flip V,
 * because GUI y grows downward. The rotate and scale pivot mTarget is stored in UV space, and
 * Update eases mTargetEased toward it.
 */
using UnityEngine;
using UnityEditor;

public class UVEditorPro_TextureView1
{
	public static Vector2 mPan;
	public static Vector2 mSizeRef;
	public static Vector2 mSizeScale;
	
	public static Vector2 mTargetEased;
	public static Vector2 mTarget;
	public static int mLenTarget;
	public static bool mShowTarget;
	
    private static Texture2D mInvisibleColor = null;
	
	private static Vector2 mMouseDrag;
	
	public static Vector2 mTileUV;
	public static void SetTarget(Vector2 target, int len)
	{
		mTarget = target;
		mLenTarget = len;
	}
	
	/// <summary>
	/// Showing the target always puts it back at UV (0.5, 0.5); hiding it leaves the position
	/// alone.
	/// </summary>
	public static void ShowTarget(bool show)
	{
		mShowTarget = show;
		
		if (mShowTarget)
			SetTarget(new Vector2(0.5f, 0.5f), mLenTarget);
	}
	
	public static bool IsShowTarget()
	{
		return mShowTarget;
	}
	
	public static void Update()
	{
		// Each call closes 40% of the gap, so the eased target reaches about 99% within ten
		// Updates.
		mTargetEased = Vector2.Lerp(mTargetEased, mTarget, 0.4f);
	}
	
	
	/* This function take MouseGUIVector and return UVVector or Vector(0,0) if reduction is so high that it's not possible */
	public static Vector2 ConvertMouseVectorInUVVector(Vector2 mouseGUIVector)
	{
		if (mSizeScale.x <= 0)
			return Vector2.zero;
		
		// With a 256-pixel-wide panel, a 64-pixel move to the right becomes 0.25 in U; y is
		// negated because screen y grows downward while V grows upward.
		float xA = mouseGUIVector.x / mSizeScale.x;
		float yA = -mouseGUIVector.y / mSizeScale.y;
		
		
		return new Vector2(xA, yA);
	}
	
	
	/// <summary>
	/// Bounds are inclusive and relative to the panel origin; the pan offset is not taken into
	/// account.
	/// </summary>
	public static bool IsInTexView(Vector2 klick)
	{
		if (klick.x < 0)
			return false;
		if (klick.x > mSizeScale.x)
			return false;
		if (klick.y < 0)
			return false;
		if (klick.y > mSizeScale.y)
			return false;
		return true;
	}
	
	/* This function take MouseGUIPos and return UVPos with respect of the UV space and respect of the mouse gui pos 0,0 */
	public static Vector2 GetUVPositionGivingPosInTexture(Vector2 mouseGUIPos)
	{
		Vector2 posInTexture;
		posInTexture.x = mouseGUIPos.x - mPan.x;
		posInTexture.y = mouseGUIPos.y - mPan.y;
		
		if (mSizeScale.x <= 0 || mSizeScale.y <= 0)
			return Vector2.zero;
		
		float xA = posInTexture.x / mSizeScale.x;
		// With a 512×512 panel and zero pan, pixel (128, 128) gives UV (0.25, 0.75).
		float yA = 1 - posInTexture.y / mSizeScale.y;
		
		return new Vector2(xA, yA);
		
	}
	
	/* This function take vertexIdx in mesh and return UVPos with respect of the UV space and respect of the mouse gui pos 0,0 */
	public static Vector2 GetVertexUVPositionInTexture(Mesh mesh, int idxVertex, bool useUV1)
	{
		Vector2[] uv = useUV1 ? mesh.uv : mesh.uv2;
		
		return ConvertUVAbsPosToMousePos(uv[idxVertex]);
	}
	
	/// <summary>
	/// The inverse of the pixel-to-UV conversion, except that it truncates to whole pixels before
	/// adding the pan. UV (0.25, 0.75) on a 512-pixel panel maps back to (128, 128).
	/// </summary>
	public static Vector2 ConvertUVAbsPosToMousePos(Vector2 vert)
	{
		Vector2 ret = new Vector2(0, 0);
		ret.x 	= (int)(vert.x * mSizeScale.x);
		ret.y 	= (int)((1-vert.y) * (mSizeScale.y));
		ret.x += mPan.x;
		ret.y += mPan.y;
		return ret;
	}
	
	public static Vector2 GetTarget(bool eased)
	{
		return ConvertUVAbsPosToMousePos(eased ? mTargetEased : mTarget);
	}
	
	
	public static void StartDrag()
	{
		mMouseDrag = Vector2.zero;
	}
	
	/// <summary>
	/// The previous delta is taken back before the new one is added, so the pan always equals its
	/// value at StartDrag plus the latest total drag.
	/// </summary>
	public static void Drag(Vector2 drag)
	{
		mPan -= mMouseDrag;
		mPan += drag;
		mMouseDrag = drag;
	}
	
	public static void DrawGUI(Vector2 pos, Texture2D texIn, Mesh m, bool useUV1, UVEditorPro_SelectedVertex selection, int submeshIdx, float scale, float scaleView, Rect box, Vector2 tileScale, Vector2 offset)
	{
        // The 1×1 transparent texture is made once and reused as the panel backdrop, which is 10
        // pixels larger than the panel on every side.
        if (mInvisibleColor == null)
        {
			mInvisibleColor = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            mInvisibleColor.filterMode = FilterMode.Point;
            mInvisibleColor.name = "mInvisibleColor";
            mInvisibleColor.SetPixel(0, 0, new Color(0, 0, 0, 0));
            mInvisibleColor.Apply();
        }
		
		
		// The number of tiles is floor(tiling) + 1: a tiling of 2 draws 3 copies and 0.5 draws 1.
		// Tiling at or below 0.01, or at or above 100, falls back to 1.
		mTileUV = new Vector2(Mathf.Floor(tileScale.x)+1, Mathf.Floor(tileScale.y)+1);
		if (tileScale.x <= 0.01f || tileScale.x >= 100.0f) mTileUV.x = 1;
		if (tileScale.y <= 0.01f || tileScale.y >= 100.0f) mTileUV.y = 1;
		
		
		
		mSizeRef.x = texIn.width;
		mSizeRef.y = texIn.height;
		mSizeRef.x *= scaleView;
		mSizeRef.y *= scaleView;
		mSizeScale = mSizeRef * scale;
		
		// The displayed size stays between 1 and 8000 pixels per axis, whatever the scales
		// multiply to.
		mSizeScale.x = Mathf.Clamp(mSizeScale.x, 1.0f, 8000.0f);
		mSizeScale.y = Mathf.Clamp(mSizeScale.y, 1.0f, 8000.0f);
		
		
		
		
		GUI.color = new Color(0.2f, 0.2f, 0.2f);
		GUI.DrawTexture(new Rect(pos.x-10, pos.y-10, mSizeScale.x+20, mSizeScale.y+20), mInvisibleColor);
		GUI.color = Color.white;
		
		
		Vector2 startMat = new Vector2(pos.x + mPan.x, pos.y + mPan.y);
		// The group clips drawing to the panel rectangle at the panned origin; texture coordinates
		// 0 to mTileUV repeat the image across a rectangle mTileUV times the panel size.
		GUI.BeginGroup(new Rect(startMat.x, startMat.y, mSizeScale.x, mSizeScale.y));
			int iw = (int)mSizeScale.x*(int)mTileUV.x;
			int ih = (int)mSizeScale.y*(int)mTileUV.y;
			
			// The material offset is reduced modulo one tile's share of the drawn area before
			// shifting the texture by it.
			offset.y = offset.y%(1.0f/mTileUV.y);
			offset.x = offset.x%(1.0f/mTileUV.x);
			
			
			GUI.DrawTextureWithTexCoords(new Rect(-offset.x * iw, -offset.y * ih, iw, ih), texIn, new Rect(0, 0, mTileUV.x, mTileUV.y));
		GUI.EndGroup();

		DrawBox(pos, box);
		if (selection != null && selection.GetVertexCount() == 1)
			DrawArrow(selection.GetVertex(0), pos, m, useUV1);
		if (selection != null)
			DrawPoint(pos, selection, m, useUV1);
    }
	
	private static void DrawPoint(Vector2 pos, UVEditorPro_SelectedVertex selection, Mesh m, bool useUV1)
	{
		int[] vertIdxForMatt = UVEditorPro_Mesh.GetSubMeshVertexList(m, UVEditorPro.mSelectedMaterialIndex);
		
		foreach (int i in vertIdxForMatt)
		{
			
			if (UVEditorPro.mWindow.VertexCanBeSelected(i) == false)
			{
				continue;
			}
			
			Vector2 v = GetVertexUVPositionInTexture(m, i, useUV1);
			v += pos;
			// When fewer than 2000 vertices may be drawn, each is a 2×2 dot. Otherwise each is an
			// 8×8 icon showing whether it is selected, and with several selected the first gets a
			// 16×16 marker.
			if (UVEditorPro.mMaxVertexToDraw < 2000)
			{
				GUI.DrawTexture(new Rect(v.x, v.y, 2, 2), UVEditorPro.mTexPoint);
			}
			else
			{
				GUI.DrawTexture(new Rect(v.x-4, v.y-4, 8, 8), selection.ContainVertex(i) ? UVEditorPro.mVertexSelected : UVEditorPro.mVertexUnselected);
			}
			
			if (selection != null)
			{
				if (selection.GetVertexCount() > 1)
				{
					if (selection.GetVertex(0) == i)
						GUI.DrawTexture(new Rect(v.x-8, v.y-8, 16, 16), UVEditorPro.mVertexSelectedFirst);
				}
			}
		}
	}
	
	private static void DrawArrow(int index, Vector2 pos, Mesh m, bool useUV1)
	{
		Vector2 v = GetVertexUVPositionInTexture(m, index, useUV1);
		v += pos;
		
		UVEditorPro.DrawArrow(v, new Vector2(5, -5), Color.red);
	}

	/// <summary>
	/// Each edge of the UV-space box is converted to pixels and offset by the panel origin.
	/// </summary>
	private static void DrawBox(Vector2 startMat, Rect box)
	{
		DrawBoxPart(new Vector2(startMat.x, startMat.y), new Vector2(box.x, box.y), new Vector2(box.x, box.y+box.height));
		DrawBoxPart(new Vector2(startMat.x, startMat.y), new Vector2(box.x, box.y), new Vector2(box.x+box.width, box.y));
		DrawBoxPart(new Vector2(startMat.x, startMat.y), new Vector2(box.x+box.width, box.y), new Vector2(box.x+box.width, box.y+box.height));
		DrawBoxPart(new Vector2(startMat.x, startMat.y), new Vector2(box.x, box.y+box.height), new Vector2(box.x+box.width, box.y+box.height));
	}
	private static void DrawBoxPart(Vector2 startMat, Vector2 start, Vector2 end)
	{
		Handles.color = Color.white;
		Handles.DrawLine(
			startMat+ConvertUVAbsPosToMousePos(start),
			startMat+ConvertUVAbsPosToMousePos(end)
		);
	}
	
}
