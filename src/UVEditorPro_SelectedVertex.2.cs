using UnityEngine;
using System.Collections.Generic;
using Utils;

/// <summary>
/// Holds the committed selection, the box selection still being dragged, and a snapshot of selected
/// UVs used to restore positions.
/// </summary>
public class UVEditorPro_SelectedVertex{

	public List<int> mSelectedVertexList;
	public List<int> mBoxSelectedVertexList;
	public List<Vector2> mReccordedSelectedVertexList;

	public UVEditorPro mUvep = null;
	
	public UVEditorPro_SelectedVertex(UVEditorPro uvep){
		mSelectedVertexList = new List<int>();
		mBoxSelectedVertexList = new List<int>();
		mReccordedSelectedVertexList = new List<Vector2>();
		mUvep = uvep;
	}

	public void Clear(){
		mSelectedVertexList.Clear();
	}

	public void ClearBoxVertexSelection(){
		mBoxSelectedVertexList.Clear();
	}

	public void UnselectAll(){
		Clear();
	}

	public int GetVertexCount(){
		return mSelectedVertexList.Count;
	}

	public int GetVertex(int v){
		return mSelectedVertexList[v];
	}

	public bool ContainVertex(int index){
		return mSelectedVertexList.Contains(index);
	}

	/// <summary>
	/// The first entry counts as the primary vertex; an empty list returns false before indexing.
	/// </summary>
	public bool IsFirstSelectedVertex(int index){
		if(!ContainVertex(index))
			return false;
		if(mSelectedVertexList[0] == index)
			return true;
		else
			return false;
	}

	public void SetSelectedVertex(int index){
		mSelectedVertexList.Clear();
		mSelectedVertexList.Add(index);
		return;
	}

	public void AddVertexToSelection(int index){
		if(mSelectedVertexList.Contains(index)==false)
			mSelectedVertexList.Add(index);
	}

	public void RemoveVertexFromSelection(int index){
		if(mSelectedVertexList.Contains(index))
			mSelectedVertexList.Remove(index);
	}

	/// <summary>
	/// Replaces the selection with every UV inside zone, ignoring VertexCanBeSelected, and returns
	/// how many matched.
	/// </summary>
	public int SetVertexSelectionByZone(Vector2[] uv, Rect zone){
		int n = 0;
		mSelectedVertexList.Clear();
		for(int k=0; k<uv.Length; k++){
			if(zone.Contains(uv[k])){
				mSelectedVertexList.Add(k);
				n++;
			}
		}
		return n;
	}

	/// <summary>
	/// Only fills the temporary box list; AddBoxVertexSelectionToVertexSelection merges it into the
	/// real selection.
	/// </summary>
	public int SetBoxVertexSelectionByZone(Vector2[] uv, Rect zone){
		int n = 0;
		mBoxSelectedVertexList.Clear();
		for(int k=0; k<uv.Length; k++){
			if(mUvep.VertexCanBeSelected(k) && zone.Contains(uv[k])){
				mBoxSelectedVertexList.Add(k);
				n++;
			}
		}
		return n;
	}

	public void AddBoxVertexSelectionToVertexSelection(){
		foreach (int index in mBoxSelectedVertexList){
			if(mSelectedVertexList.Contains(index)==false)
				mSelectedVertexList.Add(index);
		}
	}

	/// <summary>
	/// Stores UVs in ascending vertex index order, not selection order, so ApplyReccordedVertex
	/// must walk indices the same way.
	/// </summary>
	public void ReccordSelectedVertex(Vector2[] uv){
		mReccordedSelectedVertexList.Clear();
		for(int k=0; k<uv.Length; k++){
			if(mSelectedVertexList.Contains(k)){
				mReccordedSelectedVertexList.Add(uv[k]);
			}
		}
	}

	/// <summary>
	/// A count mismatch means the selection changed since recording, so nothing is written rather
	/// than pairing UVs with the wrong vertices.
	/// </summary>
	public void ApplyReccordedVertex(ref Vector2[] uv){
		if(mSelectedVertexList.Count != mReccordedSelectedVertexList.Count)
			return;
		int n = 0;
		for(int k=0; k<uv.Length; k++){
			if(mSelectedVertexList.Contains(k)){
				uv[k] = mReccordedSelectedVertexList[n];
				n++;
			}
		}

	}
	
}
