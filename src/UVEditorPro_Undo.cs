/*
 * Keeps a linear UV history for one object in parallel lists of uv and uv2 arrays; entry 0 is the
 * state when the object was first accepted. AddItem appends and moves the cursor to the end
 * without dropping entries after the old cursor. ApplyPrevious and ApplyNext move the cursor and
 * copy the stored arrays into fresh ones, so later edits by the caller leave the history
 * unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class UVEditorPro_Undo
{
	private List<Vector2[]> mManualUV;
	private List<Vector2[]> mManualUV2;

	private int mCurrentIndex = 0;
	
	public UVEditorPro_Undo(Vector2[] uv, Vector2[] uv2)
	{
		mManualUV = new List<Vector2[]>();
		mManualUV2 = new List<Vector2[]>();
		
		mManualUV.Add(uv);
		mManualUV2.Add(uv2);
	}
	
	public void AddItem(Vector2[] uv, Vector2[] uv2)
	{
		mManualUV.Add(uv);
		mManualUV2.Add(uv2);
		mCurrentIndex = mManualUV.Count - 1;
	}
	
	public void Apply(ref Vector2[] uv, ref Vector2[] uv2, int offset)
	{
		Vector2[] recordedUV = mManualUV[offset];
		Vector2[] recordedUV2 = mManualUV2[offset];
		
		uv = new Vector2[recordedUV.Length];
		for (int i = 0; i < recordedUV.Length; i++)
		{
			uv[i].x = recordedUV[i].x;
			uv[i].y = recordedUV[i].y;
		}
		uv2 = new Vector2[recordedUV2.Length];
		for (int i = 0; i < recordedUV2.Length; i++)
		{
			uv2[i].x = recordedUV2[i].x;
			uv2[i].y = recordedUV2[i].y;
		}
	}
	
	public void ApplyPrevious(ref Vector2[] uv, ref Vector2[] uv2)
	{
		if (mCurrentIndex == 0)
			return ;
		
		mCurrentIndex--;
		Apply(ref uv, ref uv2, mCurrentIndex);
	}
	
	public void ApplyNext(ref Vector2[] uv, ref Vector2[] uv2)
	{
		if (mCurrentIndex == mManualUV.Count-1)
			return ;
		
		mCurrentIndex++;
		Apply(ref uv, ref uv2, mCurrentIndex);
	}
	
	public bool IsNextAvailable()
	{
		return mCurrentIndex < mManualUV.Count - 1;
	}
	
	public bool IsPreviousAvailable()
	{
		return mCurrentIndex > 0;
	}
}
