/*
 * Draws an arrow with Handles in GUI coordinates. The shaft runs from posA to posA - posB, and a
 * 20-pixel line continues from posA in that same direction to the head. The head's two barbs reach
 * 8 pixels back toward posA and 6 pixels to each side.
 */
using UnityEngine;
using UnityEditor;


public partial class  UVEditorPro : EditorWindow
{
	public static void	DrawArrow(Vector2 posA, Vector2 posB, Color color)
	{
	    Handles.color = color;
	    Vector3 p0 = new Vector3(posA.x, posA.y, 0);
	    Vector3 p1 = new Vector3(p0.x - posB.x, p0.y - posB.y, 0);
		
	    Vector3 p2 = new Vector3(-20, 0, 0);
	  
	    Matrix4x4 m;
	    {
	        Vector3 dir = (p0 - p1).normalized;
	        float tilt = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
	        m = Matrix4x4.TRS(p0, Quaternion.AngleAxis(tilt, Vector3.forward), Vector3.one);
	    }
	  
	    Vector3 pa1 = m.MultiplyPoint(p2);
	    Vector3 pa2 = m.MultiplyPoint(p2 + new Vector3(8f, 6f, 0));
	    Vector3 pa3 = m.MultiplyPoint(p2 + new Vector3(8f, -6f, 0));
	  
	    Handles.DrawAAPolyLine(3, new Vector3[] {p0, p1});
	    Handles.DrawAAPolyLine(3, new Vector3[] {p0, pa1});
	    Handles.DrawAAPolyLine(3, new Vector3[] {pa2, pa1});
	    Handles.DrawAAPolyLine(3, new Vector3[] {pa3, pa1});
	}
}
