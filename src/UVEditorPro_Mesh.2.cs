using UnityEngine;
using UnityEditor;
using System.Collections.Generic;
using Utils;

/// <summary>
/// Static helpers that read and write a mesh's UV channels and list the vertices a submesh uses.
/// </summary>
static public class UVEditorPro_Mesh{

	/// <summary>
	/// Unity's uv getters return copies, so the array must be assigned back for the change to reach
	/// the mesh. useUV1 true means the first channel (uv), false means uv2.
	/// </summary>
	static public void ChangeVertexUV(Mesh mesh, bool useUV1, int vertex, Vector2 uv){
		if(useUV1){
			Vector2[] uvtmp = mesh.uv;
			uvtmp[vertex] = uv;
			mesh.uv = uvtmp;
		}else{
			Vector2[] uvtmp = mesh.uv2;
			uvtmp[vertex] = uv;
			mesh.uv2 = uvtmp;
		}
	}

	static public int[] GetSubMeshVertexList(Mesh mesh, int subMesh){
		return mesh.GetIndices(subMesh);
	}

	static public List<int> GetSubMeshVertexList(int[] tri){
		List<int> listV = new List<int>();

		// Assumes a triangle index list, whose length is a multiple of 3. Order of first
		// appearance is kept, and Contains makes this quadratic in the index count.
		for(int k=0; k<tri.Length; k+=3){
			int index0 = tri[k];
			int index1 = tri[k+1];
			int index2 = tri[k+2];

			if(!listV.Contains(index0))listV.Add(index0);
			if(!listV.Contains(index1))listV.Add(index1);
			if(!listV.Contains(index2))listV.Add(index2);
		}

		return listV;
	}
}
