/*
 * Edits a mesh's UV or UV2 coordinates by hand in an editor window. Update follows the editor
 * selection. An object is accepted when it has a mesh filter, a shared mesh, a renderer and at
 * least one material. OnSelectNewObject then attaches the ScriptForGizmo helper and creates that
 * object's undo history and vertex selection, both kept in static dictionaries keyed by instance
 * ID. OnGUI lays out the controls from top to bottom, draws the texture panel through
 * UVEditorPro_TextureView and passes mouse events to MouseGestion. MouseGestion picks vertices,
 * drags box selections, and moves, rotates or scales the selected UVs, writing each array back to
 * the shared mesh and pushing an undo entry on release. Nearly all state is static and shared with
 * the gizmo script and the texture view, so Init has to run before OnGUI draws anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEditor;

public partial class UVEditorPro : EditorWindow
{
	/// <summary>
	/// Pairs a vertex index with its screen distance from the mouse, so OnSceneGUI can pick the
	/// closest candidate.
	/// </summary>
	public class VertexDistance
	{
		public int i;
		public float dist;
		
		public VertexDistance(int _i, float _d)
		{
			i = _i;
			dist = _d;
		}
	}
	
	/// <summary>
	/// Serves as the row height for the header labels, as the left margin that clears the 15-pixel
	/// vertical scrollbar, and as the target marker length passed to the texture view.
	/// </summary>
	public const int mLenTarget = 15;
	
	/// <summary>
	/// When true, icons load from a different folder, shift multi-selection is refused, box clears
	/// keep one vertex, and only one vertex may ever be moved.
	/// </summary>
	public static bool mFreeVersion = false;

	public static string mVersion = "3.1";
	
	public static UVEditorPro mWindow;
	
	
	public const float mScaleMin = 0.001f;
	public const float mScaleMax = 10.0f;
	/// <summary>
	/// Copied into mMaxVertexToDraw each time a new object is accepted; with mStartVertexToDraw it
	/// sets the index window that VertexCanBeSelected allows.
	/// </summary>
	public const int   mInitialMaxVertexToDisplay	= 100000;
	public const int   mInitialMaxTriangleToDisplay	= 100000;
	/// <summary>
	/// Top-left corner of the texture panel in window coordinates, refreshed on every OnGUI;
	/// MouseGestion subtracts it so mouse positions become relative to the panel.
	/// </summary>
	private static Vector2 mPosWorkingTex = new Vector2(30.0f, 200.0f);
	public static GameObject mCurrentSelection = null;
	public static MeshFilter mCurrentSelectionMeshFilter = null;
	public static int mSelectedVertex = 0;
	
	private static bool mNeedRedraw = false;
	/// <summary>
	/// True edits mesh.uv and false edits mesh.uv2; every read and write of UVs branches on this
	/// flag.
	/// </summary>
	private static bool mUseUV1 = false;
	public static bool mDisplayVertexGizmo = false;
	public static bool mDisplaySelectedVertexGizmo = false;
	/// <summary>
	/// Slider value in [-1, 1]; OnGUI turns it into the multiplier mScaleVertexGizmo that both the
	/// gizmo spheres and the scene-view pick radius use.
	/// </summary>
	public static float mScaleVertexGizmoGui;
	public static float mScaleVertexGizmo;
	public static int mSelectedMaterialIndex;
	
	
	public static int mStartY;
	public static int mStartX;
	public static float mScale;
	public static Vector2 mOffset = new Vector2(0, 0);
	public static float mManualUVx;
	public static float mManualUVy;
	/// <summary>
	/// Stays -1 until Gestion_Move moves a vertex; in the free version later moves and manual edits
	/// are then limited to that one index.
	/// </summary>
	public static int mVertexMovedIndex;
	
	/// <summary>
	/// Slider value in [-1, 1]; OnGUI maps it to mDisplayScale, and Update eases mDisplayScaleLerp
	/// toward that value, which is the scale actually drawn.
	/// </summary>
	public static float mDisplayScaleGui = 0.0f;
	public static float mDisplayScale;
	public static float mDisplayScaleLerp;
	
	/// <summary>
	/// Same three-stage scheme as the texture scale: slider value, target scale, and an eased value
	/// passed to DrawGUI.
	/// </summary>
	public static float mViewScaleGui = 0.0f;
	public static float mViewScale;
	public static float mViewScaleLerp;
	
	/// <summary>
	/// UV under the cursor at the left press. Move advances it on every drag event, while Rotate
	/// and Scale keep it fixed as the origin of the whole drag.
	/// </summary>
	public static Vector2 mUVAtLeftMouseDown;
	public static Vector2 mMouseAtRightMouseDown;
	
	/// <summary>
	/// Counts drag events since the last left press; zero on release means the gesture was a plain
	/// click.
	/// </summary>
	public static int mMouseDragCount;
	/// <summary>
	/// Vertex newly added to the selection by the current press, or -1; OnClicUpVertex uses it so
	/// that the click that selected a vertex does not also deselect it.
	/// </summary>
	public static int mSelectedVertexAtMouseDown;
	/// <summary>
	/// Offset from the cursor's UV to the grabbed vertex or target at press, so the target keeps
	/// its grab point instead of jumping under the cursor.
	/// </summary>
	public static Vector2 mUVDecalAtMouseDown;
	
	
	public static GUIStyle mBtStyle = new GUIStyle();
	

	/// <summary>
	/// The first four members line up with eSelectedTool (No, Move, Rotate, Scale), because
	/// MouseGestion casts the selected tool straight to an action.
	/// </summary>
	public enum eAction
	{
		No,
		Move,
		Rotate,
		Scale,
		Selection,
		PlaceCenter,
		Drag
	}
	public enum eSelectedTool
	{
		No,
		Move,
		Rotate,
		Scale
	}
	public static Dictionary<string, Texture2D> mIcon = null;
	public static eAction mAction = eAction.No;
	public static eSelectedTool mSelectedTool;
	
	/// <summary>
	/// Together with mStartVertexToDraw this sets the range of vertex indices that can be drawn and
	/// picked.
	/// </summary>
	public static int mMaxVertexToDraw = 10000;
	public static int mMaxTriToDraw = 10000;
	public static int mStartTriToDraw = 0;
	public static int mStartVertexToDraw = 0;
	
	public static Texture2D mTexPoint;
	public static Texture2D mVertexUnselected;
	public static Texture2D mVertexSelected;
	public static Texture2D mVertexSelectedFirst;
	/// <summary>
	/// Rubber-band selection rectangle in UV space; it has zero size when no box drag is active.
	/// </summary>
	public static Rect mBox = new Rect(0, 0, 10, 10);
	public static int mDebug1 = 1;
	
	/// <summary>
	/// Both dictionaries are keyed by GameObject.GetInstanceID, so every edited object keeps its
	/// own history and selection while the window stays loaded.
	/// </summary>
	public static Dictionary<int, UVEditorPro_Undo>				mUndo = null;
	public static Dictionary<int, UVEditorPro_SelectedVertex>	mSelectedVertexList = null;

	
	/// <summary>
	/// Opens the window and resets view and tool state. The dictionaries are created only when
	/// null, so reopening keeps existing history. It also loads every icon texture that OnGUI later
	/// looks up by name.
	/// </summary>
	[MenuItem("Window/UV Editor Pro")]
	static void Init ()
    {
		if (mUndo == null)
			mUndo = new Dictionary<int, UVEditorPro_Undo>();
		if (mSelectedVertexList == null)
			mSelectedVertexList = new Dictionary<int, UVEditorPro_SelectedVertex>();
        mWindow = (UVEditorPro)EditorWindow.GetWindow(typeof(UVEditorPro));
		// Hooks the scene view so right clicks can pick vertices; it is taken off first so that it
		// is added once however often the menu item runs.
		SceneView.onSceneGUIDelegate -= mWindow.OnSceneGUI;
		SceneView.onSceneGUIDelegate += mWindow.OnSceneGUI;
		// Switches Unity's transform tool off, so its handles are not drawn on the selected object
		// while editing.
		UnityEditor.Tools.current = Tool.None;
		
		
		mWindow.position = new Rect(100, 100, 1000, 1000);
		
		mWindow.autoRepaintOnSceneChange = true;
		
		mNeedRedraw = false;
		mUseUV1 = true;
		mDisplayVertexGizmo = false;
		mDisplaySelectedVertexGizmo = true;
		mDisplayScaleGui = 0.0f;
		// A slider value of -0.5 gives mScaleVertexGizmo = Lerp(1, 0.001, 0.5) ≈ 0.5 once OnGUI
		// runs.
		mScaleVertexGizmoGui = -0.5f;
		mSelectedMaterialIndex = 0;
		
		mStartY = 0;
		mStartX = 0;
		mScale = 1;
		
		mVertexMovedIndex = -1;
		mAction = eAction.No;
		
		mSelectedTool = eSelectedTool.Move;
		
		SetSelectionBox(Vector2.zero, Vector2.zero);
		
		// The rotate and scale pivot starts at the centre of UV space.
		UVEditorPro_TextureView.SetTarget(new Vector2(0.5f, 0.5f), mLenTarget);
		
		
		// OnGUI builds keys by concatenation, such as "icon_move_" + "selected", so every
		// combination it can form must be added here or the dictionary lookup throws.
		mIcon = new Dictionary<string, Texture2D>();
		
		
		string path = mFreeVersion ? "Assets/UVEditorProFree/Icons/" : "Assets/UVEditorPro/Icons/";
		mIcon.Add("icon_move_on", AssetDatabase.LoadAssetAtPath(path+"icon_move_on.png", typeof(Texture2D)) as Texture2D);
		mIcon.Add("icon_move_off", AssetDatabase.LoadAssetAtPath(path+"icon_move_off.png", typeof(Texture2D)) as Texture2D);
		mIcon.Add("icon_move_selected", AssetDatabase.LoadAssetAtPath(path+"icon_move_selected.png", typeof(Texture2D)) as Texture2D);
		
		mIcon.Add("icon_scale_on", AssetDatabase.LoadAssetAtPath(path+"icon_scale_on.png", typeof(Texture2D)) as Texture2D);
		mIcon.Add("icon_scale_off", AssetDatabase.LoadAssetAtPath(path+"icon_scale_off.png", typeof(Texture2D)) as Texture2D);
		mIcon.Add("icon_scale_selected", AssetDatabase.LoadAssetAtPath(path+"icon_scale_selected.png", typeof(Texture2D)) as Texture2D);
		
		mIcon.Add("icon_rotate_on", AssetDatabase.LoadAssetAtPath(path+"icon_rotate_on.png", typeof(Texture2D)) as Texture2D);
		mIcon.Add("icon_rotate_off", AssetDatabase.LoadAssetAtPath(path+"icon_rotate_off.png", typeof(Texture2D)) as Texture2D);
		mIcon.Add("icon_rotate_selected", AssetDatabase.LoadAssetAtPath(path+"icon_rotate_selected.png", typeof(Texture2D)) as Texture2D);
		
		mIcon.Add("icon_undo_on", AssetDatabase.LoadAssetAtPath(path+"icon_undo_on.png", typeof(Texture2D)) as Texture2D);
		mIcon.Add("icon_undo_off", AssetDatabase.LoadAssetAtPath(path+"icon_undo_off.png", typeof(Texture2D)) as Texture2D);
		
		mIcon.Add("icon_redo_on", AssetDatabase.LoadAssetAtPath(path+"icon_redo_on.png", typeof(Texture2D)) as Texture2D);
		mIcon.Add("icon_redo_off", AssetDatabase.LoadAssetAtPath(path+"icon_redo_off.png", typeof(Texture2D)) as Texture2D);
		
		mIcon.Add("icon_align_right_on", AssetDatabase.LoadAssetAtPath(path+"icon_align_right_on.png", typeof(Texture2D)) as Texture2D);
		mIcon.Add("icon_align_right_off", AssetDatabase.LoadAssetAtPath(path+"icon_align_right_off.png", typeof(Texture2D)) as Texture2D);
		mIcon.Add("icon_align_left_on", AssetDatabase.LoadAssetAtPath(path+"icon_align_left_on.png", typeof(Texture2D)) as Texture2D);
		mIcon.Add("icon_align_left_off", AssetDatabase.LoadAssetAtPath(path+"icon_align_left_off.png", typeof(Texture2D)) as Texture2D);
		mIcon.Add("icon_align_top_on", AssetDatabase.LoadAssetAtPath(path+"icon_align_top_on.png", typeof(Texture2D)) as Texture2D);
		mIcon.Add("icon_align_top_off", AssetDatabase.LoadAssetAtPath(path+"icon_align_top_off.png", typeof(Texture2D)) as Texture2D);
		mIcon.Add("icon_align_down_on", AssetDatabase.LoadAssetAtPath(path+"icon_align_down_on.png", typeof(Texture2D)) as Texture2D);
		mIcon.Add("icon_align_down_off", AssetDatabase.LoadAssetAtPath(path+"icon_align_down_off.png", typeof(Texture2D)) as Texture2D);
		
		mTexPoint = AssetDatabase.LoadAssetAtPath(path+"point.png", typeof(Texture2D)) as Texture2D;
		mVertexUnselected = AssetDatabase.LoadAssetAtPath(path+"vertex_unselected.png", typeof(Texture2D)) as Texture2D;
		mVertexSelected = AssetDatabase.LoadAssetAtPath(path+"vertex_selected.png", typeof(Texture2D)) as Texture2D;
		mVertexSelectedFirst = AssetDatabase.LoadAssetAtPath(path+"vertex_selected_first.png", typeof(Texture2D)) as Texture2D;
	}

	void OnProjectChange()
	{
	}
	
	/// <summary>
	/// Takes the helper component off the edited object so it does not stay in the scene after the
	/// window closes, unhooks the scene view and forgets the selection, so that reopening follows
	/// the selection afresh.
	/// </summary>
	void OnDestroy()
	{
		if (mCurrentSelection != null)
			RemoveGizmoComponent(mCurrentSelection);
		SceneView.onSceneGUIDelegate -= OnSceneGUI;
		mCurrentSelection = null;
	}
	
	void OnInspectorUpdate()
	{
		Repaint();
	}
	
	void Update()
	{
		// A script reload clears the statics while the window stays open; Init sets them up again.
		if (mWindow == null)
			Init();
		GameObject objSelected = Selection.activeGameObject;
		// The selection is compared with the cached object, so OnSelectNewObject runs only when
		// the selection changes, and also when it becomes null.
		if (objSelected != mCurrentSelection)
		{
			OnSelectNewObject(objSelected);
		}
		// Each Update moves the eased scale 10% of the remaining way; going from 1 to 2 gives 1.1,
		// then 1.19, and so on.
		mDisplayScaleLerp = Mathf.Lerp(mDisplayScaleLerp, mDisplayScale, 0.1f);
		mViewScaleLerp = Mathf.Lerp(mViewScaleLerp, mViewScale, 0.1f);
		UVEditorPro_TextureView.Update();
		Repaint();
	}
	
	/// <summary>
	/// Handles a right-button release in the scene view. It projects every vertex of the selected
	/// submesh to GUI coordinates and toggles the nearest one within range through
	/// OnSelectNewVertex.
	/// </summary>
	public void OnSceneGUI(SceneView sceneview)
	{
		if (Event.current.type == EventType.MouseUp && Event.current.button == 1)
		{
			if (mCurrentSelectionMeshFilter != null)
			{
				int[] objList = UVEditorPro_Mesh.GetSubMeshVertexList(mCurrentSelectionMeshFilter.sharedMesh, mSelectedMaterialIndex);
				
				List<VertexDistance> lst = new List<VertexDistance>();
				// The index list comes from the triangles, so a shared vertex is tested once per
				// triangle that uses it; its repeated entries carry equal distances.
				foreach (int i in objList)
				{
					Vector2 posMouse = Event.current.mousePosition;
					Vector3 worldpos;
					worldpos = mCurrentSelection.transform.TransformPoint(mCurrentSelectionMeshFilter.sharedMesh.vertices[i]);
					Vector2 guipos = HandleUtility.WorldToGUIPoint(worldpos);
					// The pick radius in pixels is 500 × mScaleVertexGizmo; at the initial scale
					// of about 0.5 that is roughly 250 pixels.
					if (Vector2.Distance(posMouse, guipos) < 5 * (mScaleVertexGizmo*100))
					{
						lst.Add(new VertexDistance(i, Vector2.Distance(posMouse, guipos)));
					}
				}
				
				if (lst.Count > 0)
				{
					int idx = 0;
					for (int i = 0; i < lst.Count; i++)
					{
						// Using <= means that among equal distances the last entry wins.
						if (lst[i].dist <= lst[idx].dist)
							idx = i;
					}
					OnSelectNewVertex(lst[idx].i);
				}
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the whole layout on every GUI event. yNext is the running row position and yMax
	/// collects total content height for the vertical scrollbar. The method returns early until
	/// Init has set mWindow.
	/// </summary>
	void OnGUI()
	{
		if (mWindow == null)
			return;
		// Makes the window receive MouseMove events as well as clicks and drags.
		wantsMouseMove = true;
		
		
		int yNext = mStartY;
		int yMax = 0;
		
		int xNext = mStartX;
		
		
		// Content starts 15 pixels to the right, clear of the 15-pixel-wide vertical scrollbar
		// drawn at x = 0.
		xNext += mLenTarget;
		
		GUI.color = Color.white;
		GUI.Label(new Rect(xNext+10, yNext, 200, 20), "UV Editor Pro"+(mFreeVersion?" (Free)":"")+"   - v"+mVersion);
		yNext += mLenTarget;
		yMax += mLenTarget;
		
		GUI.color = Color.grey;
		GUI.Label(new Rect(xNext+10, yNext, 400, 20), "You can select vertex in Scene View using right clic.");
		yNext += mLenTarget;
		yMax += mLenTarget;
		
		GUI.color = Color.grey;
		GUI.Label(new Rect(xNext+10, yNext, 400, 20), "You can select ZOOM with Wheel and PAN using right clic.");
		yNext += mLenTarget;
		yMax += mLenTarget;
		
		GUI.Label(new Rect(xNext+10, yNext, 400, 20), "In free version, only one UV can be move and no multi selection.");
		
		GUI.color = Color.white;
		
		
		yNext += 30;
		yMax += 30;
		
		
		
		GUI.color = mUseUV1 ? Color.white : Color.grey;
		// Switching channels flags a redraw only on a real change, and it reloads the manual X/Y
		// fields from the newly active channel.
		if (GUI.Button(new Rect(xNext+10, yNext, 50, 20), "UV"))
		{
			if (mUseUV1 == false)
				mNeedRedraw = true;
			mUseUV1 = true;
			RestaureManualUV();
		}
		GUI.color = !mUseUV1 ? Color.white : Color.grey;
		if (GUI.Button(new Rect(xNext+60, yNext, 50, 20), "UV2"))
		{
			if (mUseUV1 == true)
				mNeedRedraw = true;
			mUseUV1 = false;
			RestaureManualUV();
		}
		
		
		yNext += 20;
		yMax += 20;
		
		GUI.color = Color.white;
		
		yNext += 20;
		
		GUI.Label(new Rect(xNext+10, yNext+2, 80, 20), "View Scale");
		mViewScaleGui = GUI.HorizontalSlider(new Rect(xNext+ 10 + 100, yNext, 400, 20), mViewScaleGui, -1.0f, 1.0f);
		// The negative half of the slider is linear from 1 down to 0.1, and the positive half is
		// exponential, 2^(3t). So -1 gives 0.1, 0 gives 1, 0.5 gives 2^1.5 ≈ 2.83, and 1 gives 8.
		if (mViewScaleGui < 0)
			mViewScale = Mathf.Lerp(1.0f, 0.1f, -mViewScaleGui);
		else
		{
			float t = Mathf.Lerp(0, 3.0f, mViewScaleGui);
			mViewScale = Mathf.Pow(2.0f, t);
		}
		// Setting the slider to 0 maps back to a scale of exactly 1.
		if (GUI.Button(new Rect(xNext+ 100 + 400 + 10+10, yNext, 40, 20), "1"))
			mViewScaleGui = 0;
		
		
		yNext += 20;
		GUI.Label(new Rect(xNext+10, yNext+2, 100, 20), "Texture Scale");
		mDisplayScaleGui = GUI.HorizontalSlider(new Rect(xNext+ 10 + 100, yNext, 400, 20), mDisplayScaleGui, -1.0f, 1.0f);
		if (mDisplayScaleGui < 0)
			mDisplayScale = Mathf.Lerp(1.0f, 0.1f, -mDisplayScaleGui);
		else
		{
			float t = Mathf.Lerp(0, 3.0f, mDisplayScaleGui);
			mDisplayScale = Mathf.Pow(2.0f, t);
		}
		if (GUI.Button(new Rect(xNext+ 100 + 400 + 10+10, yNext, 40, 20), "1"))
			mDisplayScaleGui = 0;
		if (GUI.Button(new Rect(xNext+ 100 + 400 + 10+10 + 45, yNext, 60, 20), "Center"))
		{
			// Clears the panel's pan offset, so the texture sits at the panel origin again.
			UVEditorPro_TextureView.mPan = Vector2.zero;
		}
		GUI.color = Color.white;
		
		yNext += 20;
		yMax += 20;
		
		mDisplaySelectedVertexGizmo = GUI.Toggle(new Rect(xNext+10, yNext, 200, 20), mDisplaySelectedVertexGizmo, "Display Selected Vertex Gizmo");
		yNext += 20;
		yMax += 20;
		
		mDisplayVertexGizmo = GUI.Toggle(new Rect(xNext+10, yNext, 200, 20), mDisplayVertexGizmo, "Display Vertex Gizmo");
		// ScriptForGizmo draws nothing unless mDisplaySelectedVertexGizmo is set, so turning on
		// all-vertex gizmos forces it on as well.
		if (mDisplayVertexGizmo)
			mDisplaySelectedVertexGizmo = true;
		yNext += 20;
		yMax += 20;
		
		
		GUI.Label(new Rect(xNext+10, yNext+2, 80, 20), "Gizmo scale");
		mScaleVertexGizmoGui = GUI.HorizontalSlider(new Rect(xNext+ 10 + 90, yNext, 400, 20), mScaleVertexGizmoGui, -1.0f, 1.0f);
		// Repaints the scene views on every GUI pass, so gizmo size changes from the slider show
		// up at once.
		SceneView.RepaintAll();
		// The lower bound is mScaleMin, so -1 gives 0.001 and -0.5 gives about 0.5; the positive
		// side reaches 2^3 = 8.
		if (mScaleVertexGizmoGui < 0)
			mScaleVertexGizmo = Mathf.Lerp(1.0f, mScaleMin, -mScaleVertexGizmoGui);
		else
		{
			float t = Mathf.Lerp(0, 3.0f, mScaleVertexGizmoGui);
			mScaleVertexGizmo = Mathf.Pow(2.0f, t);
		}
		
		yNext += 20;
		yMax += 20;
		
		GUI.color = Color.white;
		
		if (mCurrentSelectionMeshFilter != null && mCurrentSelection != null && mCurrentSelection.GetComponent<Renderer>() != null)
		{
			UVEditorPro_Undo undo = GetUndo();
			UVEditorPro_SelectedVertex selection = GetVertexSelection();
			
			if (mCurrentSelectionMeshFilter.sharedMesh != null)
			{
				// The index count is divided by 3 across all submeshes, because Mesh.triangles
				// holds three indices per triangle.
				int tri = mCurrentSelectionMeshFilter.sharedMesh.triangles.Length / 3;
				int vert = mCurrentSelectionMeshFilter.sharedMesh.vertexCount;
				
				GUI.Label(new Rect(xNext+10, yNext+2, 200, 20), "Mesh Vertex: "+vert);
				yNext += 20;
				yMax += 20;
				
				GUI.Label(new Rect(xNext+10, yNext+2, 200, 20), "Mesh Triangles: "+tri);
				yNext += 20;
				yMax += 20;
			}
			
			// Restores history entry 0, the UVs captured when this object was first accepted. The
			// undo position does not change and no entry is added.
			if (GUI.Button(new Rect(xNext+10, yNext, 150, 20), "Restaure initial UVs"))
			{
				Mesh mesh = mCurrentSelectionMeshFilter.sharedMesh;
				
				Vector2[] uv = mesh.uv;
				Vector2[] uv2 = mesh.uv2;
				// Mesh.uv returns a copy, so the arrays are taken out, replaced through the ref
				// parameters and then assigned back for the mesh to change.
				undo.Apply(ref uv, ref uv2,  0);
				mesh.uv = uv;
				mesh.uv2 = uv2;
				
				mNeedRedraw = true;
				
				RestaureManualUV();
			}
		
			if (GUI.Button(new Rect(xNext+10+150, yNext, 110, 20), "Copy UV->UV2"))
			{
				mCurrentSelectionMeshFilter.mesh.uv2 = mCurrentSelectionMeshFilter.sharedMesh.uv;
				
				mNeedRedraw = true;
			}
		
			if (GUI.Button(new Rect(xNext+10+150+110, yNext, 110, 20), "Copy UV2->UV"))
			{
				mCurrentSelectionMeshFilter.mesh.uv = mCurrentSelectionMeshFilter.sharedMesh.uv2;
				mNeedRedraw = true;
			}
			
			if (GUI.Button(new Rect(xNext+10+150+110+110, yNext, 110, 20), "Swap UV & UV2"))
			{
				Vector2[] tmp = mCurrentSelectionMeshFilter.mesh.uv2;
				mCurrentSelectionMeshFilter.sharedMesh.uv2 = mCurrentSelectionMeshFilter.sharedMesh.uv;
				mCurrentSelectionMeshFilter.sharedMesh.uv = tmp;
				mNeedRedraw = true;
			}
			
			yNext += 25;
			yMax += 25;
			
			GUI.Label(new Rect(xNext+10, yNext+2, 80, 20), "Material(s):");
			yNext += mLenTarget;
			yMax += mLenTarget;
			
			// One button per material slot. Clicking picks that slot's submesh index for editing
			// and drawing, and an empty slot is labelled "None".
			for (int i = 0; i < mCurrentSelection.GetComponent<Renderer>().sharedMaterials.Length; i++)
			{
				Material m = mCurrentSelection.GetComponent<Renderer>().sharedMaterials[i];
				if (GUI.Button(new Rect(xNext+10, yNext, 500, 20), m != null ? m.name : "None"))
				{
					OnSelectNewMaterial(i);
				}
				
				yNext += 20;
				yMax += 20;
			}
			
			
			yNext += 40;
			yMax += 40;
			
			
			if (undo != null)
			{
				// The icon shows whether a step is available, but the click runs either way;
				// ApplyPrevious and ApplyNext do nothing at the ends of the history.
				if (GUI.Button(new Rect(xNext+10, yNext, 50, 50), mIcon[undo.IsPreviousAvailable() ? "icon_undo_on" : "icon_undo_off"], mBtStyle))
				{
					Mesh mesh = mCurrentSelectionMeshFilter.sharedMesh;
					
					Vector2[] uv = mesh.uv;
					Vector2[] uv2 = mesh.uv2;
					undo.ApplyPrevious(ref uv, ref uv2);
					mesh.uv = uv;
					mesh.uv2 = uv2;
					
					mNeedRedraw = true;
					
					RestaureManualUV();
				}
				if (GUI.Button(new Rect(xNext+10+50, yNext, 50, 50), mIcon[undo.IsNextAvailable() ? "icon_redo_on" : "icon_redo_off"], mBtStyle))
				{
					Mesh mesh = mCurrentSelectionMeshFilter.sharedMesh;
					
					Vector2[] uv = mesh.uv;
					Vector2[] uv2 = mesh.uv2;
					undo.ApplyNext(ref uv, ref uv2);
					mesh.uv = uv;
					mesh.uv2 = uv2;
					
					mNeedRedraw = true;
					
					RestaureManualUV();
				}
			}
			
			// The icon key is "selected" for the current tool and "on" otherwise. Move hides the
			// pivot target, while Rotate and Scale show it, and ShowTarget(true) also puts it back
			// at UV (0.5, 0.5).
			if (GUI.Button(new Rect(xNext+10+100, yNext, 50, 50), mIcon["icon_move_"+(mSelectedTool == eSelectedTool.Move?"selected":"on")], mBtStyle))
			{
				mSelectedTool = eSelectedTool.Move;
				
				UVEditorPro_TextureView.ShowTarget(false);
				
				mNeedRedraw = true;
			}
	
			if (GUI.Button(new Rect(xNext+10+150, yNext, 50, 50), mIcon["icon_rotate_"+(mSelectedTool == eSelectedTool.Rotate?"selected":"on")], mBtStyle))
			{
				mSelectedTool = eSelectedTool.Rotate;
				
				UVEditorPro_TextureView.ShowTarget(true);
				
				mNeedRedraw = true;
			}
			
			if (GUI.Button(new Rect(xNext+10+200, yNext, 50, 50), mIcon["icon_scale_"+(mSelectedTool == eSelectedTool.Scale?"selected":"on")], mBtStyle))
			{
				mSelectedTool = eSelectedTool.Scale;
				
				UVEditorPro_TextureView.ShowTarget(true);
				
				mNeedRedraw = true;
			}
			
			
			// Each align button pushes the current UVs onto the history before aligning. The icon
			// reads "off" below two selected vertices, and the align methods change nothing in
			// that case.
			if (GUI.Button(new Rect(xNext+10+250, yNext, 50, 50), mIcon["icon_align_left_"+(selection.GetVertexCount() > 1 ? "on" : "off")], mBtStyle))
			{
				Mesh mesh = mCurrentSelectionMeshFilter.sharedMesh;
				
				undo.AddItem(mesh.uv, mesh.uv2);
				
				AlignSelectedVertexOnLeft();
			}
			if (GUI.Button(new Rect(xNext+10+300, yNext, 50, 50), mIcon["icon_align_right_"+(selection.GetVertexCount() > 1 ? "on" : "off")], mBtStyle))
			{
				Mesh mesh = mCurrentSelectionMeshFilter.sharedMesh;
				
				undo.AddItem(mesh.uv, mesh.uv2);
				
				AlignSelectedVertexOnRight();
			}
			if (GUI.Button(new Rect(xNext+10+350, yNext, 50, 50), mIcon["icon_align_top_"+(selection.GetVertexCount() > 1 ? "on" : "off")], mBtStyle))
			{
				Mesh mesh = mCurrentSelectionMeshFilter.sharedMesh;
				
				undo.AddItem(mesh.uv, mesh.uv2);
				
				AlignSelectedVertexOnTop();
			}
			if (GUI.Button(new Rect(xNext+10+400, yNext, 50, 50), mIcon["icon_align_down_"+(selection.GetVertexCount() > 1 ? "on" : "off")], mBtStyle))
			{
				Mesh mesh = mCurrentSelectionMeshFilter.sharedMesh;
				
				undo.AddItem(mesh.uv, mesh.uv2);
				
				AlignSelectedVertexOnDown();
			}
			yNext += 50;
			yMax += 50;
			
			

			// Manual entry only appears for a single selection; it compares against the active UV
			// set.
			if (selection.GetVertexCount() == 1)
			{
				int vertIdx = selection.GetVertex(0);
				GUI.Label(new Rect(xNext+10, yNext, 200, 20), "Selected Vertex Index "+vertIdx);
				
				float parsed;
				GUI.Label(new Rect(xNext + 210, yNext, 80, 20), "UV.X");
				// The field is rebuilt from mManualUVx on each pass, so text that fails TryParse,
				// such as "0.5a", is dropped and the last valid number returns.
				string tmp = GUI.TextField(new Rect(xNext + 210+40, yNext, 80, 20), ""+mManualUVx);
				if (float.TryParse(tmp, out parsed))
					mManualUVx = parsed;
				
				GUI.Label(new Rect(xNext + 210 + 150, yNext, 80, 20), "UV.Y");
				tmp = GUI.TextField(new Rect(xNext + 210+ 150+40, yNext, 80, 20), ""+mManualUVy);
				if (float.TryParse(tmp, out parsed))
					mManualUVy = parsed;
				
				
				
				// The Apply button appears only when a typed value differs from the active
				// channel's UV by more than 1e-7 on either axis.
				if (Mathf.Abs(mManualUVx - (mUseUV1 ? mCurrentSelectionMeshFilter.sharedMesh.uv : mCurrentSelectionMeshFilter.sharedMesh.uv2)[vertIdx].x) > 0.0000001f ||
					Mathf.Abs(mManualUVy - (mUseUV1 ? mCurrentSelectionMeshFilter.sharedMesh.uv : mCurrentSelectionMeshFilter.sharedMesh.uv2)[vertIdx].y) > 0.0000001f)
				{
					// In the free version, editing is allowed only if no vertex has been moved yet
					// or the vertex is the one already moved.
					if (mFreeVersion == false || mVertexMovedIndex == -1 || mVertexMovedIndex == vertIdx)
					{
						if (GUI.Button(new Rect(xNext + 210+ 150+40+80+10, yNext, 60, 20), "Apply"))
						{
							// A manual apply writes straight to the shared mesh without pushing an
							// undo entry.
							UVEditorPro_Mesh.ChangeVertexUV(mCurrentSelectionMeshFilter.sharedMesh, mUseUV1, vertIdx, new Vector2(mManualUVx, mManualUVy));
							mNeedRedraw = true;
						}
					}
					else
					{
						GUI.Label(new Rect(xNext + 210+ 150+40+80+10, yNext, 200, 20), "Not editable in Free version.");
					}
				}
			}
				
			
			yNext += 20;
			yMax += 20;
			
			// The panel origin stored here is what MouseGestion subtracts from mouse positions on
			// the same pass.
			mPosWorkingTex.y = yNext;
			mPosWorkingTex.x = xNext+10;
			// The texture comes from the material of the selected submesh; mouse handling runs
			// only when that texture exists as a Texture2D.
			Material material = mCurrentSelection.GetComponent<Renderer>().sharedMaterials[mSelectedMaterialIndex];
			Texture2D tex = material != null ? material.mainTexture as Texture2D : null;
			if (tex != null)
			{
				UVEditorPro_TextureView.DrawGUI(mPosWorkingTex, tex, mCurrentSelectionMeshFilter.sharedMesh, mUseUV1, GetVertexSelection(), mSelectedMaterialIndex, mDisplayScaleLerp, mViewScaleLerp, mBox, material.mainTextureScale, material.mainTextureOffset);
				
				MouseGestion();
			}
			else
			{
				GUI.color = Color.red;
				
				
				if(tex == null)
					GUI.Label(new Rect(mPosWorkingTex.x, mPosWorkingTex.y, 500, 50), "No Texture on this object");
				else if(IsTextureInGoodFormat(tex) == false)
					GUI.Label(new Rect(mPosWorkingTex.x, mPosWorkingTex.y, 500, 50), "Supported format for texture: ARGB32, RGBA32, BGRA32, RGB24, Alpha8 or DXT");
				else
					GUI.Label(new Rect(mPosWorkingTex.x, mPosWorkingTex.y, 500, 300), "Texture is not readable.\nThis app can not display texture if it's not readable!\nCheck attribute in asset import settings.\n\nYou must go in Import Settings of texture and set TextureType to Advanced.\nYou must check on: 'Read/Write Enabled'");

				
				GUI.color = Color.white;
			}
			
			
			// The displayed texture height counts toward content height, so the scrollbar can
			// reach the bottom of the panel.
			yMax += (int)UVEditorPro_TextureView.mSizeScale.y;
			
			yNext += 40;
			yMax += 40;
			
			// Overflow is content height minus visible height in content units. With yMax 1400, a
			// window 1000 pixels high and mScale 1, vMax is 400, and the bar runs from 0 to -400.
			// mStartY then goes negative and shifts every row upward.
			int vMax = yMax - (int)(mWindow.position.height / mScale);
			if (vMax > 0)
			{
				mStartY = (int)GUI.VerticalScrollbar(new Rect(0, 0, 15, mWindow.position.height-15),
						   mStartY,  1.0f, 0,   -vMax);
			}
			
			
			// Horizontal content is the texture width plus an 80-pixel margin; the scrollbar
			// appears only when that exceeds the window width.
			int xMax = (int)(UVEditorPro_TextureView.mSizeScale.x + 80);
			int hMax = xMax - (int)(mWindow.position.width / mScale);
			if (hMax > 0)
			{
				mStartX = (int)GUI.HorizontalScrollbar(new Rect(0, mWindow.position.height-15,  mWindow.position.width, 15),
						   mStartX,   1.0f, 0,   -hMax);
			}
		}
		
		yNext += 40;
		yMax += 40;
	}
	
	/// <summary>
	/// Finds the smallest U among the selected vertices and gives it to all of them; selected U
	/// values 0.2, 0.5 and 0.4 all become 0.2. The array is assigned back because Mesh.uv returns a
	/// copy.
	/// </summary>
	void AlignSelectedVertexOnLeft()
	{
		UVEditorPro_SelectedVertex selection = GetVertexSelection();
		if (selection == null)
			return;
		
		if (selection.GetVertexCount() > 1)
		{
			Vector2[] uv = mUseUV1 ? mCurrentSelectionMeshFilter.sharedMesh.uv : mCurrentSelectionMeshFilter.sharedMesh.uv2;
			
			float x = uv[selection.GetVertex(0)].x;
			for (int i = 0; i < selection.GetVertexCount(); i++)
			{
				if (uv[selection.GetVertex(i)].x < x)
					x = uv[selection.GetVertex(i)].x;
			}
			for (int i = 0; i < selection.GetVertexCount(); i++)
			{
				uv[selection.GetVertex(i)].x = x;
			}
			
			if (mUseUV1)
				mCurrentSelectionMeshFilter.sharedMesh.uv = uv;
			else
				mCurrentSelectionMeshFilter.sharedMesh.uv2 = uv;
		}
	}
	
	/// <summary>
	/// Same as the left alignment but with the largest U; 0.2, 0.5 and 0.4 all become 0.5.
	/// </summary>
	void AlignSelectedVertexOnRight()
	{
		UVEditorPro_SelectedVertex selection = GetVertexSelection();
		if (selection == null)
			return;
		
		if (selection.GetVertexCount() > 1)
		{
			Vector2[] uv = mUseUV1 ? mCurrentSelectionMeshFilter.sharedMesh.uv : mCurrentSelectionMeshFilter.sharedMesh.uv2;
			
			float x = uv[selection.GetVertex(0)].x;
			for (int i = 0; i < selection.GetVertexCount(); i++)
			{
				if (uv[selection.GetVertex(i)].x > x)
					x = uv[selection.GetVertex(i)].x;
			}
			for (int i = 0; i < selection.GetVertexCount(); i++)
			{
				uv[selection.GetVertex(i)].x = x;
			}
			
			if (mUseUV1)
				mCurrentSelectionMeshFilter.sharedMesh.uv = uv;
			else
				mCurrentSelectionMeshFilter.sharedMesh.uv2 = uv;
		}
	}
	
	/// <summary>
	/// Top means the largest V, because the panel draws 1 - V downward, so a higher V sits higher
	/// on screen.
	/// </summary>
	void AlignSelectedVertexOnTop()
	{
		UVEditorPro_SelectedVertex selection = GetVertexSelection();
		if (selection == null)
			return;
		
		if (selection.GetVertexCount() > 1)
		{
			Vector2[] uv = mUseUV1 ? mCurrentSelectionMeshFilter.sharedMesh.uv : mCurrentSelectionMeshFilter.sharedMesh.uv2;
			
			float y = uv[selection.GetVertex(0)].y;
			for (int i = 0; i < selection.GetVertexCount(); i++)
			{
				if (uv[selection.GetVertex(i)].y > y)
					y = uv[selection.GetVertex(i)].y;
			}
			for (int i = 0; i < selection.GetVertexCount(); i++)
			{
				uv[selection.GetVertex(i)].y = y;
			}
			
			if (mUseUV1)
				mCurrentSelectionMeshFilter.sharedMesh.uv = uv;
			else
				mCurrentSelectionMeshFilter.sharedMesh.uv2 = uv;
		}
	}
	
	/// <summary>
	/// Down uses the smallest V, which the panel draws lowest.
	/// </summary>
	void AlignSelectedVertexOnDown()
	{
		UVEditorPro_SelectedVertex selection = GetVertexSelection();
		if (selection == null)
			return;
		
		if (selection.GetVertexCount() > 1)
		{
			Vector2[] uv = mUseUV1 ? mCurrentSelectionMeshFilter.sharedMesh.uv : mCurrentSelectionMeshFilter.sharedMesh.uv2;
			
			float y = uv[selection.GetVertex(0)].y;
			for (int i = 0; i < selection.GetVertexCount(); i++)
			{
				if (uv[selection.GetVertex(i)].y < y)
					y = uv[selection.GetVertex(i)].y;
			}
			for (int i = 0; i < selection.GetVertexCount(); i++)
			{
				uv[selection.GetVertex(i)].y = y;
			}
			
			if (mUseUV1)
				mCurrentSelectionMeshFilter.sharedMesh.uv = uv;
			else
				mCurrentSelectionMeshFilter.sharedMesh.uv2 = uv;
		}
	}
	
	/// <summary>
	/// Interprets Event.current inside the texture panel. A left press on a vertex selects it and
	/// starts the current tool; a press near a visible target starts moving the target; any other
	/// press starts a box selection. Left drags carry the action forward, and the left release
	/// commits the selection and pushes an undo entry. The right button pans, and the wheel changes
	/// the texture scale slider.
	/// </summary>
	void MouseGestion()
	{
		UVEditorPro_SelectedVertex selection = GetVertexSelection();
		
	
		Vector2 mouseGUIPos = (Event.current.mousePosition - mPosWorkingTex);
		if (Event.current.type == EventType.MouseDown && Event.current.button == 0)
		{
			mMouseDragCount = 0;
			
			if (UVEditorPro_TextureView.IsInTexView(mouseGUIPos))
			{
				mSelectedVertexAtMouseDown = -1;
				mUVDecalAtMouseDown = Vector2.zero;
			
				mUVAtLeftMouseDown = UVEditorPro_TextureView.GetUVPositionGivingPosInTexture(mouseGUIPos);
				
				Mesh mesh = mCurrentSelectionMeshFilter.sharedMesh;
				int[] objList = UVEditorPro_Mesh.GetSubMeshVertexList(mesh, mSelectedMaterialIndex);
				
				int iVertexToHandle = GetPointUnderVertex(mouseGUIPos, objList, mesh, mUseUV1);
				if (iVertexToHandle != -1)
				{
					// For a press on empty space this offset stays zero, because it was reset
					// above.
					mUVDecalAtMouseDown = (mUseUV1 ? mesh.uv : mesh.uv2)[iVertexToHandle] - mUVAtLeftMouseDown;
				
					OnClicDownVertex(iVertexToHandle);
					mNeedRedraw = true;
					
					// Works only because the first four members of eAction and eSelectedTool share
					// the same order.
					mAction = (eAction)mSelectedTool;
					
					// Captures the pre-drag UVs of the selection, so Rotate and Scale can restart
					// from them on each drag event instead of compounding their changes.
					selection.ReccordSelectedVertex(mUseUV1 ? mesh.uv : mesh.uv2);
				}
				else
				{
					float distCenterTarget = Vector2.Distance(UVEditorPro_TextureView.GetTarget(false), mouseGUIPos);
					// The target counts as grabbed within 21.15 pixels (5 × 4.23) of its on-screen
					// position, and only while it is shown.
					if (distCenterTarget < 5*4.23f  && UVEditorPro_TextureView.IsShowTarget())
					{
						mAction = eAction.PlaceCenter;
						
						UVEditorPro_TextureView.ShowTarget(true);
						
						mUVDecalAtMouseDown = UVEditorPro_TextureView.mTarget - mUVAtLeftMouseDown;
					}
					else
					{
						mAction = eAction.Selection;
						
						// Without shift, or always in the free version, a new box starts from a
						// cleared selection; in the free version Clear keeps the first vertex.
						if (!Event.current.shift || mFreeVersion)
						{
							selection.Clear();
						}
					}
				}
			}
		}
		
		if (Event.current.type == EventType.MouseDrag && Event.current.button == 0)
		{
			Vector2 uvMousePos = UVEditorPro_TextureView.GetUVPositionGivingPosInTexture(mouseGUIPos);
			Mesh mesh = mCurrentSelectionMeshFilter.sharedMesh;
			Vector2[] uv = mUseUV1 ? mesh.uv : mesh.uv2;
		
			switch (mAction)
			{
				case eAction.Move:
					if (selection.GetVertexCount() > 0)
					{
						Gestion_Move(uvMousePos);
					}
					break;
				case eAction.Scale:
					if (selection.GetVertexCount() > 0)
					{
						Gestion_Scale(uvMousePos);
					}
					break;
				case eAction.Rotate:
					if (selection.GetVertexCount() > 0)
					{
						Gestion_Rotate(uvMousePos);
					}
					break;
				case eAction.Selection:
					// The box runs from the press UV to the current cursor UV and is recomputed
					// from scratch on every drag event.
					SetSelectionBox(mUVAtLeftMouseDown, uvMousePos);
					selection.SetBoxVertexSelectionByZone(uv, mBox);
					break;
				case eAction.PlaceCenter:
					// Adding the grab offset keeps the target at the same distance from the cursor
					// as at the press.
					UVEditorPro_TextureView.SetTarget(uvMousePos + mUVDecalAtMouseDown, mLenTarget);
					break;
				case eAction.No:
					break;
			}
			
			mMouseDragCount++;
		}
		
		if (Event.current.type == EventType.MouseUp && Event.current.button == 0)
		{
			Mesh mesh = mCurrentSelectionMeshFilter.sharedMesh;
			switch (mAction)
			{
				case eAction.No: break;
				case eAction.PlaceCenter: break;
				default:
					// Vertices inside the box join the main selection only on release; during the
					// drag they live in the box list.
					if (mAction == eAction.Selection)
					{
						selection.AddBoxVertexSelectionToVertexSelection();
						selection.ClearBoxVertexSelection();
						
						SetSelectionBox(Vector2.zero, Vector2.zero);
					}
					if (selection.GetVertexCount() > 0)
					{
						int[] objList = UVEditorPro_Mesh.GetSubMeshVertexList(mesh, mSelectedMaterialIndex);
						
						int iVertexToHandle = GetPointUnderVertex(mouseGUIPos, objList, mesh, mUseUV1);
						if (iVertexToHandle != -1)
						{
							// A click with no drag on a vertex lets OnClicUpVertex deselect it,
							// unless this same press had just selected it. A click with no drag on
							// empty space clears the whole selection.
							if (mMouseDragCount == 0)
								OnClicUpVertex(iVertexToHandle);
						}
						else if (selection.GetVertexCount() != 0)
						{
							if (mMouseDragCount == 0)
								selection.UnselectAll();
						}
						
						UVEditorPro_Undo undo = GetUndo();
						// An entry is pushed after every finished action except No and
						// PlaceCenter, as long as something is selected; plain clicks push one
						// too.
						undo.AddItem(mesh.uv, mesh.uv2);
					}
					RestaureManualUV();
					break;
			}
			mAction = eAction.No;
			
			mNeedRedraw = true;
		}
		
		
		// A right press inside the panel starts a pan, and every drag is measured from this
		// position.
		if (Event.current.type == EventType.MouseDown && Event.current.button == 1)
		{
			if (UVEditorPro_TextureView.IsInTexView(mouseGUIPos))
			{
				mMouseAtRightMouseDown = mouseGUIPos;
				UVEditorPro_TextureView.StartDrag();
				mAction = eAction.Drag;
			}
		}
		if (Event.current.type == EventType.MouseDrag && Event.current.button == 1)
		{
			switch (mAction)
			{
				case eAction.Drag:
					// The total mouse travel since the press is converted to UV units; Drag takes
					// back the previous delta before adding this one, so the total is applied only
					// once.
					Vector2 uvDrag = UVEditorPro_TextureView.ConvertMouseVectorInUVVector(mouseGUIPos - mMouseAtRightMouseDown);
					UVEditorPro_TextureView.Drag(uvDrag);
					break;
			}
		}
		if (Event.current.type == EventType.MouseUp && Event.current.button == 1)
		{
			mAction = eAction.No;
		}
		
		
		
		if (Event.current.type == EventType.ScrollWheel)
		{
			// Each wheel unit moves the slider by 0.05, so a delta of 3 lowers it by 0.15;
			// scrolling toward the user zooms in. The result is clamped to the slider range.
			mDisplayScaleGui -= Event.current.delta.y * 0.05f;
			mDisplayScaleGui = Mathf.Clamp(mDisplayScaleGui, -1.0f, 1.0f);
		}
	}
	
	/// <summary>
	/// Normalises two corners into a rectangle with non-negative size. For example, (0.6, 0.2) and
	/// (0.4, 0.5) give x 0.4, y 0.2, width 0.2 and height 0.3.
	/// </summary>
	public static Rect SetSelectionBox(Vector2 p0, Vector2 p1)
	{
		mBox = new Rect(Mathf.Min(p0.x, p1.x), Mathf.Min(p0.y, p1.y), Mathf.Abs(p0.x-p1.x), Mathf.Abs(p0.y-p1.y));
		
		return mBox;
	}
	/// <summary>
	/// Each vertex is pushed away from the target by a factor f equal to the horizontal drag in
	/// panel pixels × 0.02, so its new offset is (1 + f) times the old one. Dragging 50 pixels
	/// right gives f = 1, which doubles the distance to the target; dragging left shrinks it and
	/// flips it past the target once f &lt; -1.
	/// </summary>
	private void Gestion_Scale(Vector2 uvMousePos)
	{
		UVEditorPro_SelectedVertex selection = GetVertexSelection();
		
		Mesh mesh = mCurrentSelectionMeshFilter.sharedMesh;
		Vector2[] uv = mUseUV1 ? mesh.uv : mesh.uv2;
		
		Vector2 mouseMove = uvMousePos - mUVAtLeftMouseDown;
		int ratioSizeMat = (int)UVEditorPro_TextureView.mSizeScale.x;
		
		// The recorded pre-drag UVs are restored first, so the factor always applies to the
		// original positions.
		selection.ApplyReccordedVertex(ref uv);
		foreach (int indexAllowed in selection.mSelectedVertexList)
		{
			Vector2 v;
			v = uv[indexAllowed] - UVEditorPro_TextureView.mTarget;
			uv[indexAllowed] += v * (mouseMove.x * ratioSizeMat * 0.02f);
		}
		
		if (mUseUV1)
			mesh.uv  = uv;
		else
			mesh.uv2  = uv;
	}
	
	/// <summary>
	/// Rotates the selected vertices about the target by an angle in degrees equal to the
	/// horizontal drag in panel pixels. V offsets are divided by width/height before the rotation
	/// and multiplied back after, so the turn is circular in texture pixels; a 256×512 texture
	/// gives a ratio of 0.5. The recorded UVs are restored first, so the angle is measured from the
	/// press.
	/// </summary>
	private void Gestion_Rotate(Vector2 uvMousePos)
	{
		UVEditorPro_SelectedVertex selection = GetVertexSelection();
		
		Mesh mesh = mCurrentSelectionMeshFilter.sharedMesh;
		Vector2[] uv = mUseUV1 ? mesh.uv : mesh.uv2;
		
		Vector2 mouseMove = uvMousePos - mUVAtLeftMouseDown;
		int ratioSizeMat = (int)UVEditorPro_TextureView.mSizeScale.x;
		
		
		selection.ApplyReccordedVertex(ref uv);
		float rat = UVEditorPro_TextureView.mSizeRef.x / UVEditorPro_TextureView.mSizeRef.y;
		foreach (int indexAllowed in selection.mSelectedVertexList)
		{
			float angle = mouseMove.x * ratioSizeMat;
			Vector3 t = new Vector3(uv[indexAllowed].x - UVEditorPro_TextureView.mTarget.x, (uv[indexAllowed].y - UVEditorPro_TextureView.mTarget.y)/rat, 0);
			Quaternion r = Quaternion.AngleAxis(angle, Vector3.forward);
			Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, r, Vector3.one);
			Vector3 result = m.MultiplyPoint(t);
			uv[indexAllowed] = new Vector2(result.x + UVEditorPro_TextureView.mTarget.x, result.y*rat + UVEditorPro_TextureView.mTarget.y);
		}
		
		if (mUseUV1)
			mesh.uv = uv;
		else
			mesh.uv2 = uv;
	}
	
	/// <summary>
	/// Moves incrementally: each event adds the UV change since the previous event and then
	/// advances mUVAtLeftMouseDown. In the free version it refuses once a different first vertex
	/// has been moved, and otherwise it locks onto the first selected vertex.
	/// </summary>
	private void Gestion_Move(Vector2 uvMousePos)
	{
		 UVEditorPro_SelectedVertex selection = GetVertexSelection();
		
		Mesh mesh = mCurrentSelectionMeshFilter.sharedMesh;
		Vector2[] uv = mUseUV1 ? mesh.uv : mesh.uv2;
		
		if (mFreeVersion && mVertexMovedIndex != -1 && mVertexMovedIndex != selection.GetVertex(0))
			return;
		
		mVertexMovedIndex = selection.GetVertex(0);
		
		Vector2 mouseMove = uvMousePos - mUVAtLeftMouseDown;
		
		foreach (int indexAllowed in selection.mSelectedVertexList)
		{
			uv[indexAllowed] += mouseMove;
		}
		
		mUVAtLeftMouseDown = uvMousePos;
		
		if (mUseUV1)
			mesh.uv = uv;
		else
			mesh.uv2 = uv;
		
		RestaureManualUV();
	}
	
	/// <summary>
	/// Ignores vertices outside the draw window and loads the manual X/Y fields from the vertex. An
	/// unselected vertex is added with shift, outside the free version, or else replaces the
	/// selection. Only a newly added vertex is recorded as the press vertex.
	/// </summary>
	private void OnClicDownVertex(int index)
    {
		if (VertexCanBeSelected(index) == false)
			return;
		
		UVEditorPro_SelectedVertex selection = GetVertexSelection();
		
		// The manual fields read from the active UV set.
		mManualUVx = (mUseUV1 ? mCurrentSelectionMeshFilter.sharedMesh.uv : mCurrentSelectionMeshFilter.sharedMesh.uv2)[index].x;
		mManualUVy = (mUseUV1 ? mCurrentSelectionMeshFilter.sharedMesh.uv : mCurrentSelectionMeshFilter.sharedMesh.uv2)[index].y;
		
		if (!selection.ContainVertex(index))
		{
			if (Event.current.shift && !mFreeVersion)
				selection.AddVertexToSelection(index);
			else
				selection.SetSelectedVertex(index);
				
			mSelectedVertexAtMouseDown = index;
		}
    }
	
	/// <summary>
	/// Deselects only on a click without drag, and only when the vertex was already selected before
	/// this press. At press the press vertex is reset to -1, so clicking an already selected vertex
	/// removes it.
	/// </summary>
	private void OnClicUpVertex(int index)
    {
		UVEditorPro_SelectedVertex selection = GetVertexSelection();
		
		if (mMouseDragCount == 0 && mSelectedVertexAtMouseDown != index)
		{
			if (!selection.ContainVertex(index))
				return;
			
			selection.RemoveVertexFromSelection(index);
		}
	}
	
	/// <summary>
	/// Scene-view picks toggle a vertex: a selected one is removed, and an unselected one is added
	/// with shift, outside the free version, or else replaces the selection. It always returns
	/// false.
	/// </summary>
	private bool OnSelectNewVertex(int index)
	{
		UVEditorPro_SelectedVertex selection = GetVertexSelection();
		
		mManualUVx = (mUseUV1 ? mCurrentSelectionMeshFilter.sharedMesh.uv : mCurrentSelectionMeshFilter.sharedMesh.uv2)[index].x;
		mManualUVy = (mUseUV1 ? mCurrentSelectionMeshFilter.sharedMesh.uv : mCurrentSelectionMeshFilter.sharedMesh.uv2)[index].y;
		
		if (!selection.ContainVertex(index))
		{
			if (Event.current.shift && !mFreeVersion)
				selection.AddVertexToSelection(index);
			else
				selection.SetSelectedVertex(index);
		}
		else
		{
			selection.RemoveVertexFromSelection(index);
		}
		RestaureManualUV();
		
		mNeedRedraw = true;
		return false;
	}
	
	private void OnMoveVertex(int index)
	{
		mVertexMovedIndex = index;
	}
	
	/// <summary>
	/// Returns the first vertex in list order within 8 pixels of p, not the nearest, or -1 when
	/// none is close. p is relative to the panel origin, and the converted vertex position includes
	/// the pan.
	/// </summary>
	public int GetPointUnderVertex(Vector2 p, int[] vert, Mesh mesh, bool useUV1)
	{
        foreach (var i in vert)
        {
			if (VertexCanBeSelected(i) == false)
				continue;
			
			Vector2 tp = UVEditorPro_TextureView.GetVertexUVPositionInTexture(mesh, i, useUV1);

            if (Vector2.Distance(p, tp) < 8)
            {
                return i;
            }
        }
		return -1;
	}
	
	/// <summary>
	/// Refreshes the manual X/Y fields from the active channel only when exactly one vertex is
	/// selected; otherwise the fields keep their values.
	/// </summary>
	public static void RestaureManualUV()
	{
		if (mCurrentSelection == null || mCurrentSelectionMeshFilter == null)
			return;
		if (mCurrentSelectionMeshFilter.sharedMesh == null)
			return ;
		UVEditorPro_SelectedVertex selection = GetVertexSelection();
		
		if (selection.GetVertexCount() != 1)
			return;
		
		int vertIdx = selection.GetVertex(0);
		Mesh m = mCurrentSelectionMeshFilter.sharedMesh;
		
		if (mUseUV1)
		{
			mManualUVx = m.uv[vertIdx].x;
			mManualUVy = m.uv[vertIdx].y;
		}
		else
		{
			mManualUVx = m.uv2[vertIdx].x;
			mManualUVy = m.uv2[vertIdx].y;
		}
	}
	
	/// <summary>
	/// Rejected objects leave mCurrentSelectionMeshFilter null, which makes OnGUI skip all editing
	/// controls. History and selection are created only once per instance ID, so returning to an
	/// object restores its undo steps and selected vertices. The helper component is taken off the
	/// previous object after the new one is set up.
	/// </summary>
	private void OnSelectNewObject(GameObject go)
	{
		GameObject lastGO = mCurrentSelection;
		mCurrentSelection = go;
		mCurrentSelectionMeshFilter = null;
		
		if (mCurrentSelection != null && mUndo != null && mSelectedVertexList != null)
		{
			mCurrentSelectionMeshFilter = mCurrentSelection.GetComponent<MeshFilter>();
			
			if (mCurrentSelectionMeshFilter != null && mCurrentSelectionMeshFilter.sharedMesh != null &&
				mCurrentSelection.GetComponent<Renderer>() != null && mCurrentSelection.GetComponent<Renderer>().sharedMaterials.Length > 0)
			{
				mSelectedMaterialIndex = 0;
				mScale = 1;
				
				AffectGizmoComponent(mCurrentSelection);
				
				if (mUndo.ContainsKey(mCurrentSelection.GetInstanceID()) == false)
				{
					mUndo.Add(mCurrentSelection.GetInstanceID(), new UVEditorPro_Undo(mCurrentSelectionMeshFilter.sharedMesh.uv, mCurrentSelectionMeshFilter.sharedMesh.uv2));
				}
				if (mSelectedVertexList.ContainsKey(mCurrentSelection.GetInstanceID()) == false)
				{
					mSelectedVertexList.Add(mCurrentSelection.GetInstanceID(), new UVEditorPro_SelectedVertex(this));
				}
				
				// The draw range is reset to 100000 vertices from index 0 for every accepted
				// object.
				mMaxVertexToDraw = mInitialMaxVertexToDisplay;
				mStartVertexToDraw = 0;
				
				mMaxTriToDraw = mInitialMaxTriangleToDisplay;
				mStartTriToDraw = 0;
				
				mNeedRedraw = true;
			}
			else
				mCurrentSelectionMeshFilter = null;
		}
		
		if (lastGO != null && HaveGizmoComponent(lastGO))
			RemoveGizmoComponent(lastGO);
	}
	
	private void OnSelectNewMaterial(int matIndex)
	{
		mSelectedMaterialIndex = matIndex;
		mScale = 1.0f;
		
		mNeedRedraw = true;
	}
	
	private void OnSelectNewZoom(float scale)
	{
		mScale = scale;
		
		mNeedRedraw = true;
	}
	
	private void AffectGizmoComponent(GameObject go)
	{
		go.AddComponent<ScriptForGizmo>();
	}
	
	private void RemoveGizmoComponent(GameObject go)
	{
		DestroyImmediate(go.GetComponent<ScriptForGizmo>());
	}
	
	private bool HaveGizmoComponent(GameObject go)
	{
		return go.GetComponent<ScriptForGizmo>() != null;
	}
	
	
	/// <summary>
	/// Texture2D.GetPixel throws on a texture that is not marked readable, so success or the
	/// exception decides the result.
	/// </summary>
	private bool IsTextureReadable(Texture2D tex)
	{
		try
		{
			tex.GetPixel(0, 0);
			return true;
		}
		catch
		{
			return false;
		}
	}
	
	/// <summary>
	/// Accepts only ARGB32, Alpha8, RGBA32, BGRA32, RGB24, DXT1 and DXT5; every other format
	/// returns false.
	/// </summary>
	private bool IsTextureInGoodFormat(Texture2D tex)
	{
		if (tex.format == TextureFormat.ARGB32
		|| 	tex.format == TextureFormat.Alpha8
		|| 	tex.format == TextureFormat.RGBA32
		|| 	tex.format == TextureFormat.BGRA32
		||	tex.format == TextureFormat.RGB24
		||	tex.format == TextureFormat.DXT1
		||	tex.format == TextureFormat.DXT5)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns null when there is no selected object, the dictionary is not yet created, or the
	/// object was never accepted.
	/// </summary>
	public static UVEditorPro_SelectedVertex GetVertexSelection()
	{
		UVEditorPro_SelectedVertex ret = null;
		
		if (mCurrentSelection == null)
			return ret;
		
		if (mSelectedVertexList == null)
			return ret;
		
		if (mSelectedVertexList.ContainsKey(mCurrentSelection.GetInstanceID()) == false)
			return ret;
			
		ret = mSelectedVertexList[mCurrentSelection.GetInstanceID()];
		return ret;
	}
	
	
	public static UVEditorPro_Undo GetUndo()
	{
		UVEditorPro_Undo u = null;
		
		if (mCurrentSelection == null)
			return u;
		
		if (mUndo == null)
			return u;
		
		if (mUndo.ContainsKey(mCurrentSelection.GetInstanceID()) == false)
			return u;
		
		u = mUndo[mCurrentSelection.GetInstanceID()];
		return u;
	}
	
	
	/// <summary>
	/// Half-open range [mStartVertexToDraw, mStartVertexToDraw + mMaxVertexToDraw); with 0 and
	/// 100000, indices 0 to 99999 pass.
	/// </summary>
	public bool VertexCanBeSelected(int index)
	{
		if (index < mStartVertexToDraw)
			return false;
		
		if (index >= mStartVertexToDraw + mMaxVertexToDraw)
			return false;
		
		return true;
	}
}
