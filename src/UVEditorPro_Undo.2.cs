/*
 * Keeps an undo and redo history for the UV and UV2 arrays. Record 0 is a full snapshot of a
 * reference copy; each later record stores only the entries that differ from that reference.
 * Restoring a version therefore copies the reference into the destination and then applies that
 * record. mCurrentVersion indexes the active record, and AddItem discards records after it before
 * appending.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UVEditorPro_Undo2 {

	public class Reccord{

		public class PT{
			public int mIndex;
			public Vector2 mUV;
			
			public PT(int i, Vector2 uv){
				mIndex = i;
				mUV = uv;
			}

		}

		public List<PT> mRecUV;
		public List<PT> mRecUV2;

		public Reccord(Vector2[] UVref, Vector2[] UV2ref){
			mRecUV = new List<PT>();
			mRecUV2 = new List<PT>();
			for(int k=0; k<UVref.Length; k++){
				mRecUV.Add(new PT(k, UVref[k]));
			}
			for(int k=0; k<UV2ref.Length; k++){
				mRecUV2.Add(new PT(k, UV2ref[k]));
			}
		}

		/// <summary>
		/// Differences are taken against the reference, not the previous version. UVnew and UV2new
		/// must be at least as long as the reference arrays.
		/// </summary>
		public Reccord(Vector2[] UVref, Vector2[] UV2ref, Vector2[] UVnew, Vector2[] UV2new){
			mRecUV = new List<PT>();
			mRecUV2 = new List<PT>();
			for(int k=0; k<UVref.Length; k++){
				if(UVref[k] != UVnew[k])
					mRecUV.Add(new PT(k, UVnew[k]));
			}
			for(int k=0; k<UV2ref.Length; k++){
				if(UV2ref[k] != UV2new[k])
					mRecUV2.Add(new PT(k, UV2new[k]));
			}
		}

		public void Apply(ref Vector2[] UVdest, ref Vector2[] UV2dest){
			foreach (PT p in mRecUV){
				UVdest[p.mIndex] = p.mUV;
			}
			foreach (PT p in mRecUV2){
				UV2dest[p.mIndex] = p.mUV;
			}
		}

		public void Clear(){
			mRecUV.Clear();
			mRecUV2.Clear();
		}
	}

	List<Reccord> mList = null;
	
	/// <summary>
	/// This is -1 after Init and 0 after SetRef; a negative value marks a history with no
	/// reference.
	/// </summary>
	int mCurrentVersion;

	Vector2[] mUVRef = null;
	Vector2[] mUV2Ref = null;
	

	public UVEditorPro_Undo2(Vector2[] UVref, Vector2[] UV2ref){
		Init();
		SetRef(UVref, UV2ref);
	}

	private void Init(){
		mList = new List<Reccord>();
		mCurrentVersion = -1;
	}

	public void Clear(){
		foreach (Reccord r in mList){
			r.Clear();
		}
		mList.Clear();
	}

	private void SetRef(Vector2[] UVref, Vector2[] UV2ref){
		mCurrentVersion = 0;
		// Cloning means later edits to the caller's arrays leave the reference unchanged.
		mUVRef = UVref.Clone() as Vector2[];
		mUV2Ref = UV2ref.Clone() as Vector2[];
		Clear();
		mList.Add(new Reccord(mUVRef, mUV2Ref));
	}

	public void AddItem(Vector2[] UVnew, Vector2[] UV2new){
		if(mCurrentVersion < 0){
			Debug.LogError("UNDO: SetRef never do.");
			return;
		}

		// Drops the redo branch; with 5 records at version 2, records 3 and 4 are removed.
		mList.RemoveRange(mCurrentVersion+1, mList.Count-(mCurrentVersion+1));

		mList.Add(new Reccord(mUVRef, mUV2Ref, UVnew, UV2new));

		// A new record identical to the previous one means nothing changed, so it is discarded and
		// the version stays the same.
		if(ReccordAreSame(mList.Count-2, mList.Count-1)){
			mList.RemoveAt(mList.Count-1);
		}else{
			mCurrentVersion++;
		}
	}

	public void ApplyPrevious(ref Vector2[] UVdest, ref Vector2[] UV2dest){
		if(mCurrentVersion < 0){
			Debug.LogError("UNDO: SetRef never do.");
			return;
		}

		if(!IsPreviousAvailable())
			return;

		// The destination is reset to the reference first because records hold differences from it
		// alone.
		mUVRef.CopyTo(UVdest, 0);
		mUV2Ref.CopyTo(UV2dest, 0);

		mList[mCurrentVersion-1].Apply(ref UVdest, ref UV2dest);
		mCurrentVersion--;

	}

	public void ApplyNext(ref Vector2[] UVdest, ref Vector2[] UV2dest){

		if(!IsNextAvailable())
			return;

		mUVRef.CopyTo(UVdest, 0);
		mUV2Ref.CopyTo(UV2dest, 0);

		mList[mCurrentVersion+1].Apply(ref UVdest, ref UV2dest);
		mCurrentVersion++;
	}

	public void Apply(ref Vector2[] UVdest, ref Vector2[] UV2dest, int index){
		if(index>=mList.Count)
			return;
		
		mUVRef.CopyTo(UVdest, 0);
		mUV2Ref.CopyTo(UV2dest, 0);

		mList[index].Apply(ref UVdest, ref UV2dest);

		// Later AddItem calls discard every record after this index.
		mCurrentVersion = index;
	}

	public bool IsNextAvailable(){
		return mCurrentVersion < mList.Count-1;
	}

	public bool IsPreviousAvailable(){
		return mCurrentVersion > 0;
	}

	public bool ReccordAreSame(int i0, int i1){
		// Comparison is element by element in order; both records are built in ascending index
		// order, so equal changes line up.
		if (mList [i0].mRecUV.Count != mList [i1].mRecUV.Count)
			return false;

		if (mList [i0].mRecUV2.Count != mList [i1].mRecUV2.Count)
			return false;

		for (int k = 0; k < mList [i0].mRecUV.Count; k++) {
			if (mList[i0].mRecUV[k].mIndex != mList[i1].mRecUV[k].mIndex)
				return false;
			if (mList[i0].mRecUV[k].mUV != mList[i1].mRecUV[k].mUV)
				return false;
		}

		for (int k = 0; k < mList [i0].mRecUV2.Count; k++) {
			if (mList[i0].mRecUV2[k].mIndex != mList[i1].mRecUV2[k].mIndex)
				return false;
			if (mList[i0].mRecUV2[k].mUV != mList[i1].mRecUV2[k].mUV)
				return false;
		}
		return true;
	}


}
