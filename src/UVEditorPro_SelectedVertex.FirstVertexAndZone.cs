/*
 * Reads and refills the shared selected-vertex list, whose first entry counts as the first
 * selected vertex.
 */
using UnityEngine;
using System.Collections.Generic;
using Utils;

public partial class UVEditorPro_SelectedVertex{

	public bool IsFirstSelectedVertex(int index){
		if(!ContainVertex(index))
			return false;
		if(mSelectedVertexList[0] == index)
			return true;
		else
			return false;
	}

	public int SetVertexSelectionByZone(Vector2[] uv, Rect zone){
		int n = 0;
		// This replaces the selection rather than extending it, and the returned count equals the
		// new list length.
		mSelectedVertexList.Clear();
		for(int k=0; k<uv.Length; k++){
			if(zone.Contains(uv[k])){
				mSelectedVertexList.Add(k);
				n++;
			}
		}
		return n;
	}
	
}
