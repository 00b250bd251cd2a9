/*
 * Static helpers that draw the texture view inside the innermost open GUI group. They place mesh
 * UVs as pixels and draw triangle wireframes, vertex markers, crosses and rectangles. Lines go
 * through Handles in Handles.color, and solid areas tint one shared 1x1 white texture with
 * GUI.color.
 */
using UnityEngine;
using UnityEditor;

namespace Utils{

	/// <summary>
	/// Drawing helpers for the texture view. A UV maps to ((u + offset.x) * (size.x - 1) * scale,
	/// (1 - v + offset.y) * (size.y - 1) * scale), as the selected-vertex markers are placed.
	/// </summary>
	public class GUIHelper{

		/// <summary>
		/// Shared 1x1 white texture, built by the first FillRect call and reused for every later
		/// fill.
		/// </summary>
		static Texture2D mWhite = null;

		static public void BeginGroup(Rect r){
			GUI.BeginGroup(r);
		}

		static public void EndGroup(){
			GUI.EndGroup();
		}

		static Vector2 UVToGUI(Vector2 uv, Vector2 offset, Vector2 size, float scale){
			// For example, uv (0.25, 0.75) with zero offset, size (256, 256) and scale 1 gives
			// (63.75, 63.75); v is flipped because GUI y grows downward.
			return new Vector2((uv.x + offset.x) * (size.x - 1.0f) * scale, (1.0f - uv.y + offset.y) * (size.y - 1.0f) * scale);
		}

		static void FillRect(Rect r, Color color){
			if(mWhite == null){
				mWhite = new Texture2D(1, 1, TextureFormat.ARGB32, false);
				mWhite.name = "white";
				mWhite.SetPixel(0, 0, Color.white);
				mWhite.Apply();
			}
			// GUI.color is global, so it is put back after the tinted draw.
			Color old = GUI.color;
			GUI.color = color;
			GUI.DrawTexture(r, mWhite);
			GUI.color = old;
		}

		static public void DrawTrianglesOfMesh(int[] tri, Vector2[] uv, Vector2 offset, Vector2 size, float scale, Color color){
			Handles.color = color;
			// The k + 2 < Length test skips a trailing group of fewer than three indices; each
			// triangle draws three lines.
			for(int k=0; k+2<tri.Length; k+=3){
				Vector2 p0 = UVToGUI(uv[tri[k]], offset, size, scale);
				Vector2 p1 = UVToGUI(uv[tri[k+1]], offset, size, scale);
				Vector2 p2 = UVToGUI(uv[tri[k+2]], offset, size, scale);
				Handles.DrawLine(p0, p1);
				Handles.DrawLine(p1, p2);
				Handles.DrawLine(p2, p0);
			}
		}

		static public void DrawVertexOfMesh(int[] vertices, Vector2[] uv, Vector2 offset, Vector2 size, float scale, Color color){
			foreach(int index in vertices){
				Vector2 p = UVToGUI(uv[index], offset, size, scale);
				FillRect(new Rect(p.x-2, p.y-2, 4, 4), color);
			}
		}

		static public void DrawCross(int x, int y, int len, Color line, Color back, Color centre){
			// The background goes down first so that the cross lines and the centre square end up
			// on top of it.
			FillRect(new Rect(x-len, y-len, 2*len, 2*len), back);
			Handles.color = line;
			Handles.DrawLine(new Vector3(x-len, y, 0), new Vector3(x+len, y, 0));
			Handles.DrawLine(new Vector3(x, y-len, 0), new Vector3(x, y+len, 0));
			FillRect(new Rect(x-2, y-2, 4, 4), centre);
		}

		static public void DrawRectangle(Rect r, Color border, Color fill, bool filled){
			if(filled)
				FillRect(r, fill);
			Handles.color = border;
			Handles.DrawLine(new Vector3(r.x, r.y, 0), new Vector3(r.x+r.width, r.y, 0));
			Handles.DrawLine(new Vector3(r.x+r.width, r.y, 0), new Vector3(r.x+r.width, r.y+r.height, 0));
			Handles.DrawLine(new Vector3(r.x+r.width, r.y+r.height, 0), new Vector3(r.x, r.y+r.height, 0));
			Handles.DrawLine(new Vector3(r.x, r.y+r.height, 0), new Vector3(r.x, r.y, 0));
		}
	}
}
