/*
 * Holds one object's vertex selection. mSelectedVertexList is the committed selection in click
 * order, and index 0 is the "first" vertex that the views mark specially. mBoxSelectedVertexList
 * holds vertices inside the rubber band during a drag and is merged on release. mReferenceUV keeps
 * UVs captured at press so rotate and scale can restart from them. The parent window supplies the
 * draw-range check.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class UVEditorPro_SelectedVertex
{
	private UVEditorPro mParent;
	
	public List<int>	mSelectedVertexList = null;
	public List<int>	mBoxSelectedVertexList = null;
	
	public Dictionary<int, Vector2> mReferenceUV = null;
	
	
	public UVEditorPro_SelectedVertex(UVEditorPro p)
	{
		mParent = p;
		
		mSelectedVertexList = new List<int>();
		mBoxSelectedVertexList = new List<int>();
		mReferenceUV = new Dictionary<int, Vector2>();
	}
	
	public void RemoveVertexFromSelection(int index)
	{
		mSelectedVertexList.Remove(index);
		
		mBoxSelectedVertexList.Clear();
	}
	
	public void SetSelectedVertex(int index)
	{
		mSelectedVertexList.Clear();
		mSelectedVertexList.Add(index);
		
		mBoxSelectedVertexList.Clear();
	}
	
	public void AddVertexToSelection(int index)
	{
		mSelectedVertexList.Add(index);
		
		mBoxSelectedVertexList.Clear();
	}
	
	/// <summary>
	/// In the free version this keeps the first selected vertex instead of emptying the list, so it
	/// expects at least one to be selected.
	/// </summary>
	public void Clear()
	{
		if (UVEditorPro.mFreeVersion)
			SetSelectedVertex(mSelectedVertexList[0]);
		else
		{
			mSelectedVertexList.Clear();
		
			mBoxSelectedVertexList.Clear();
		}
	}
	
	public void UnselectAll()
	{
		mSelectedVertexList.Clear();
		mBoxSelectedVertexList.Clear();
	}
	/// <summary>
	/// Scans the triangle indices of the whole mesh, across all submeshes, so a vertex can enter
	/// the box list several times; the merge skips duplicates.
	/// </summary>
	public void SetBoxVertexSelectionByZone(Vector2[] uv, Rect zone)
	{
		mBoxSelectedVertexList.Clear();
		foreach (int i in UVEditorPro.mCurrentSelectionMeshFilter.sharedMesh.triangles)
		{
			if (mParent.VertexCanBeSelected(i) == false)
				continue;
			
			if (zone.Contains(uv[i]))
			{
				mBoxSelectedVertexList.Add(i);
			}
		}
	}
	
	public void AddBoxVertexSelectionToVertexSelection()
	{
		foreach (int i in mBoxSelectedVertexList)
		{
			if (!mSelectedVertexList.Contains(i))
			{
				if (mParent.VertexCanBeSelected(i))
					mSelectedVertexList.Add(i);
			}
		}
	}
	
	public void ClearBoxVertexSelection()
	{
		mBoxSelectedVertexList.Clear();
	}
	
	public bool ContainVertex(int index)
	{
		return mSelectedVertexList.Contains(index);
	}
	
	public int GetVertex(int i)
	{
		return mSelectedVertexList[i];
	}
	public int GetVertexCount()
	{
		return mSelectedVertexList.Count;
	}
	
	public void ReccordSelectedVertex(Vector2[] uv)
	{
		mReferenceUV.Clear();
		foreach (int idx in mSelectedVertexList)
		{
			mReferenceUV.Add(idx, uv[idx]);
		}
	}
	
	/// <summary>
	/// Overwrites each selected entry with the value saved by ReccordSelectedVertex at the press.
	/// </summary>
	public void ApplyReccordedVertex(ref Vector2[] uv)
	{
		foreach (int idx in mSelectedVertexList)
		{
			uv[idx] = mReferenceUV[idx];
		}
	}
}
