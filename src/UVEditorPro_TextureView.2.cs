/*
 * Holds static state for a zoomable, pannable texture view and converts between view pixels and UV
 * coordinates. DrawGUI sets the sizes and the corner offset, draws the cropped texture, then
 * overlays the mesh wireframe, the selected vertices, the target cross and the box. The conversion
 * methods read mSizeScale and mOffsetZeroCornerTex, so their results reflect the last DrawGUI
 * call. StartDrag and Drag set mPan, and Update eases mPanLerp toward it; drawing uses mPanLerp.
 */
using UnityEngine;
using Utils;


public class UVEditorPro_TextureView{

	/// <summary>
	/// View size in pixels: the texture size multiplied by viewScale.
	/// </summary>
	static public Vector2 mSizeRef = new Vector2();
	/// <summary>
	/// Zoomed texture size: mSizeRef multiplied by texScale.
	/// </summary>
	static public Vector2 mSizeScale = new Vector2();

	static public Texture2D mTex = null;

	/// <summary>
	/// UV shift of the view's corner, recomputed from zoom and smoothed pan on every DrawGUI.
	/// </summary>
	static public Vector2 mOffsetZeroCornerTex = new Vector2();
	
	static public Vector2 mPan = new Vector2();
	static public Vector2 mPanLerp = new Vector2();
	
	static public Vector2 mPanAtDragStart = new Vector2();

	static public float mScale = 1.0f;
	
	static public Vector2 mTarget = new Vector2();
	static public int mLenTarget = 10;
	
	static public bool mShowTarget = false;

	static public void Update(){
		// Closes 10% of the remaining gap per call; for example, with mPan.x = 1 and mPanLerp.x =
		// 0, successive calls give 0.1, then 0.19.
		mPanLerp = Vector2.Lerp(mPanLerp, mPan, 0.1f);
	}

	/// <summary>
	/// The bounds are strict, so points exactly on an edge count as outside.
	/// </summary>
	static public bool IsInWorkingTexRect(Vector2 p){
		if(p.x>0 && p.x<mSizeScale.x && p.y>0 && p.y<mSizeScale.y)
			return true;
		return false;	
	}

	static public bool IsInTexView(Vector2 p){
		if(p.x>0 && p.x<mSizeRef.x && p.y>0 && p.y<mSizeRef.y)
			return true;
		return false;	
	}

	static public Vector2 ConvertMouseVectorInUVVector(Vector2 p){
		return new Vector2(p.x/mSizeScale.x, p.y/mSizeScale.y);
	}

	/// <summary>
	/// Converts a pixel to UV, flipping y because GUI y grows downward. Dividing by size - 1 maps
	/// the last pixel to 1; with size 256 and a zero offset, x = 255 gives u = 1.
	/// </summary>
	static public Vector2 GetUVPositionGivingPosInTexture(Vector2 p){
		return new Vector2(p.x/(mSizeScale.x-1)-mOffsetZeroCornerTex.x, 1.0f-p.y/(mSizeScale.y-1)+mOffsetZeroCornerTex.y);
	}

	/// <summary>
	/// Truncates to whole pixels; with a size of 257 and a zero offset, UV (0.5, 0.25) gives (128,
	/// 192).
	/// </summary>
	static public Vector2 GetTexturePositionGivingPosInUV(Vector2 p){
		return new Vector2((int)((p.x+mOffsetZeroCornerTex.x)*(mSizeScale.x-1)), (int)((1.0f-p.y+mOffsetZeroCornerTex.y)*(mSizeScale.y-1)));
	}

	static public Vector2 GetVertexUVPositionInTexture(Mesh mesh, int indexUV, bool useUV1){
		Vector2 temp;
		if(useUV1){
			temp = GetTexturePositionGivingPosInUV(mesh.uv[indexUV]);
		}else{
			temp = GetTexturePositionGivingPosInUV(mesh.uv2[indexUV]);
		}
		return temp;
	}

	static public void DrawGUI(Vector2 pos, Texture2D tex, Mesh mesh, bool useUV1, UVEditorPro_SelectedVertex selection, int selectedMaterialIndex, float texScale, float viewScale, Rect box, Vector2 materialTextureScale, Vector2 materialTextureOffset){
		mSizeRef = new Vector2(tex.width, tex.height) * viewScale;
		mSizeScale = mSizeRef * texScale;
		mScale = texScale;
		mTex = tex;

		GUIHelper.BeginGroup(new Rect(pos.x, pos.y, mSizeRef.x, mSizeRef.y));

		// The fraction of the texture width shown. With texScale 0.5 it is 2, delta is 1 and
		// texcoords run from -0.5 to 1.5, leaving margins around the texture. With texScale 2 it
		// is 0.5 and the middle half is shown.
		float offsetcrop = 1.0f/mScale;
		
		if(offsetcrop >= 1.0f){

			float delta = offsetcrop-1.0f;
			mOffsetZeroCornerTex = new Vector2(delta/2.0f+mPanLerp.x, delta/2.0f+mPanLerp.y);

			// Texcoords are mapped through the material's tiling scale and offset, so the view
			// matches how the material samples the texture.
			GUI.DrawTextureWithTexCoords (new Rect (0, 0, mSizeRef.x, mSizeRef.y), tex, 
			                              new Rect ((-(delta)/2.0f-mPanLerp.x)*materialTextureScale.x+materialTextureOffset.x, (-delta/2.0f+mPanLerp.y)*materialTextureScale.y+materialTextureOffset.y, offsetcrop*materialTextureScale.x, offsetcrop*materialTextureScale.y));
		}else{
			float delta = 1.0f-offsetcrop;
			mOffsetZeroCornerTex = new Vector2(-delta/2.0f+mPanLerp.x , -delta/2.0f+mPanLerp.y);


			GUI.DrawTextureWithTexCoords (new Rect (0, 0, mSizeRef.x, mSizeRef.y), tex, 
			                              new Rect (((delta)/2.0f-mPanLerp.x)*materialTextureScale.x+materialTextureOffset.x, (delta/2.0f+mPanLerp.y)*materialTextureScale.y+materialTextureOffset.y, offsetcrop*materialTextureScale.x, offsetcrop*materialTextureScale.y));
		}


		// Runs inside the group, so overlay coordinates are relative to the view's top-left
		// corner.
		DrawLineAndVertex(pos, mesh, useUV1, selection, selectedMaterialIndex, texScale, box);
		GUIHelper.EndGroup ();

	}

	static public void DrawLineAndVertex(Vector2 start, Mesh mesh, bool useUV1, UVEditorPro_SelectedVertex selection, int selectedMaterialIndex, float texScale, Rect box){

		Vector2[] uv = useUV1 ? mesh.uv : mesh.uv2;
		int[] tri = mesh.GetTriangles(selectedMaterialIndex);
		int[] listV = UVEditorPro_Mesh.GetSubMeshVertexList(mesh,selectedMaterialIndex);
		// All drawing is skipped unless the UV channel has one entry per vertex, which keeps
		// uv[index] in range for vertex indices.
		if(uv.Length == mesh.vertexCount){

			GUIHelper.DrawTrianglesOfMesh(tri, uv, mOffsetZeroCornerTex, mSizeRef, texScale, new Color(0.0f,1.0f,0.0f,1.0f));
			GUIHelper.DrawVertexOfMesh(listV, uv, mOffsetZeroCornerTex, mSizeRef, texScale, new Color(0,0,0,0.3f));
		
			float x,y;

			foreach (int index in selection.mSelectedVertexList){

				// Shifts UV by the corner offset, flips v, and scales by view size times zoom. The
				// marker texture is then centred on the result.
				x = (uv[index].x + mOffsetZeroCornerTex.x) * (mSizeRef.x - 1.0f) * texScale;
				y = (1.0f - uv[index].y + mOffsetZeroCornerTex.y) * (mSizeRef.y - 1.0f) * texScale;

				GUI.DrawTexture(new Rect(x-UVEditorPro.mVertexSelected.width/2f, y-UVEditorPro.mVertexSelected.height/2f, UVEditorPro.mVertexSelected.width, UVEditorPro.mVertexSelected.height), UVEditorPro.mVertexSelected);
			}

			foreach (int index in selection.mBoxSelectedVertexList){

				x = (uv[index].x + mOffsetZeroCornerTex.x) * (mSizeRef.x - 1.0f) * texScale;
				y = (1.0f - uv[index].y + mOffsetZeroCornerTex.y) * (mSizeRef.y - 1.0f) * texScale;
				
				GUI.DrawTexture(new Rect(x-UVEditorPro.mVertexSelected.width/2f, y-UVEditorPro.mVertexSelected.height/2f, UVEditorPro.mVertexSelected.width, UVEditorPro.mVertexSelected.height), UVEditorPro.mVertexSelected);
			}

			if(mShowTarget){
				GUIHelper.DrawCross((int)((mTarget.x+mOffsetZeroCornerTex.x)*(mSizeRef.x-1.0f) * texScale), (int)((1.0f-mTarget.y+mOffsetZeroCornerTex.y)*(mSizeRef.y-1.0f) * texScale), mLenTarget, Color.white, new Color(1,1,1,0.1f), Color.red);
			}

			// A box of 2 pixels or less, such as a click without a drag, is not drawn.
			Rect r = ConvertUVBoxInGuiCoord(box, mSizeScale);
			if(r.width>2&&r.height>2)
				GUIHelper.DrawRectangle(r, Color.white, new Color(0,0,0, 0.3f), true);
		}
	}
	
	/// <summary>
	/// The top edge in GUI space comes from yMax because y is flipped. With box (0, 0.5, 0.5, 0.5),
	/// a zero offset and texSize 100, the result is (0, 0, 50, 50).
	/// </summary>
	static public Rect ConvertUVBoxInGuiCoord(Rect box, Vector2 texSize){
		// box in UV convention
		return new Rect((box.xMin + mOffsetZeroCornerTex.x)*texSize.x, (1.0f-(box.yMax-mOffsetZeroCornerTex.y))*texSize.y, box.width*texSize.x, box.height*texSize.y);
	}
	
	static public void StartDrag(){
		mPanAtDragStart = mPan;
	}

	/// <summary>
	/// dep is the total displacement since StartDrag, not a per-event delta, so StartDrag must be
	/// called first.
	/// </summary>
	static public void Drag(Vector2 dep){
		mPan = mPanAtDragStart + dep;
	}
	
	static public void ShowTarget(bool show){
		mShowTarget = show;
	}
	
	static public bool IsShowTarget(){
		return mShowTarget;
	}
	
	static public void SetTarget(Vector2 pos, int lenTarget){
		mTarget = pos;
		mLenTarget = lenTarget;
	}
	
	/// <summary>
	/// When homogen is true the UV target is returned; otherwise it is converted to texture pixels.
	/// </summary>
	static public Vector2 GetTarget(bool homogen){
		if(homogen)
			return mTarget;
		else{
			return GetTexturePositionGivingPosInUV(mTarget);
		}
	}
	
}
