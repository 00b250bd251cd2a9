/*
 * Draws scene-view gizmos for the mesh being edited in the UV window. The window adds this
 * component to the selected object, and when that object is selected Unity calls
 * OnDrawGizmosSelected. That method reads the window's static state (mesh filter, material index,
 * toggles and gizmo scale) to draw a wire sphere on each allowed vertex of the chosen submesh and
 * a solid sphere on each selected vertex.
 */
using UnityEngine;

public class ScriptForGizmo : MonoBehaviour
{ 
	public Vector3 GizmoPoint;
	
    void OnSceneGUI()
    {
        // Draw the line
        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(new Vector3(0, 0, 0), new Vector3(0, 0, 1));

        // Draw a rotating sphere
        Gizmos.DrawWireSphere(Quaternion.Euler(0, 0, Time.time * 30) * Vector3.up, 0.2f);

    }
    void OnDrawGizmosSelected()
    {
		if (UVEditorPro.mCurrentSelectionMeshFilter != null && UVEditorPro.mDisplaySelectedVertexGizmo)
		{
			UVEditorPro_SelectedVertex selection = UVEditorPro.GetVertexSelection();
			
			// The index has to be a real submesh, because GetSubMeshVertexList passes it to
			// Mesh.GetTriangles.
			if (UVEditorPro.mSelectedMaterialIndex >= 0 && UVEditorPro.mSelectedMaterialIndex < UVEditorPro.mCurrentSelectionMeshFilter.sharedMesh.subMeshCount)
			{
				int[] objList = UVEditorPro_Mesh.GetSubMeshVertexList(UVEditorPro.mCurrentSelectionMeshFilter.sharedMesh, UVEditorPro.mSelectedMaterialIndex);
				
				if (UVEditorPro.mDisplayVertexGizmo)
				{
					foreach (int i in objList)
					{
						// Vertices outside the window's draw range [mStartVertexToDraw,
						// mStartVertexToDraw + mMaxVertexToDraw) are skipped here as in the UV
						// view.
						if (UVEditorPro.mWindow.VertexCanBeSelected(i) == false)
							continue;
							
						Vector3 worldpos;
						worldpos = transform.TransformPoint(UVEditorPro.mCurrentSelectionMeshFilter.sharedMesh.vertices[i]);
						Gizmos.color = Color.cyan;
						// GetHandleSize scales with camera distance, so the sphere keeps roughly
						// the same on-screen size when zooming; the slider multiplier
						// mScaleVertexGizmo is applied on top.
						Gizmos.DrawWireSphere(worldpos, UnityEditor.HandleUtility.GetHandleSize(worldpos) * 0.05f * UVEditorPro.mScaleVertexGizmo);
					}
				}
				
				if (selection != null)
				{
					for (int i = 0; i < selection.GetVertexCount(); i++)
					{
						int idx = selection.GetVertex(i);
						if (UVEditorPro.mWindow.VertexCanBeSelected(idx) == false)
							continue;
						
						Vector3 worldpos;
						worldpos = transform.TransformPoint(UVEditorPro.mCurrentSelectionMeshFilter.sharedMesh.vertices[idx]);
						// The first selected vertex is magenta and the rest are red; selected
						// spheres use 0.15 instead of 0.05, so they are three times the size of
						// the wire spheres.
						Gizmos.color = (i == 0 ? Color.magenta : Color.red);
						Gizmos.DrawSphere(worldpos, UnityEditor.HandleUtility.GetHandleSize(worldpos) * 0.15f * UVEditorPro.mScaleVertexGizmo);
					}
				}
			}
		}
    }
}
