/*
 * Collects each distinct vertex index referenced by a triangle index array, in first-seen order.
 */
using UnityEngine;
using UnityEditor;
using System.Collections.Generic;
using Utils;

static public partial class UVEditorPro_Mesh{

	static public List<int> GetSubMeshVertexList(int[] tri){
		List<int> listV = new List<int>();

		for(int k=0; k<tri.Length; k+=3){
			int index0 = tri[k];
			int index1 = tri[k+1];
			int index2 = tri[k+2];

			// The linear Contains check keeps duplicates out, so cost grows quadratically with
			// vertex count.
			if(!listV.Contains(index0))listV.Add(index0);
			if(!listV.Contains(index1))listV.Add(index1);
			if(!listV.Contains(index2))listV.Add(index2);
		}

		return listV;
	}
}
