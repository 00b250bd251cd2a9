/*
 * Static mesh helpers. ChangeVertexUV copies one channel out, edits one entry and assigns it back,
 * because Mesh.uv returns a copy. GetSubMeshVertexList returns a submesh's triangle indices, so a
 * vertex appears once per triangle using it.
 */
using UnityEngine;

public partial class UVEditorPro_Mesh
{
	public static void ChangeVertexUV(Mesh mesh, bool useUV1, int vertIdx, Vector2 newPos)
	{
		
		Vector2[] uv = useUV1 ? mesh.uv : mesh.uv2;
		uv[vertIdx].x = newPos.x;
		uv[vertIdx].y = newPos.y;
		if (useUV1)
			mesh.uv = uv;
		else
			mesh.uv2 = uv;
	}
	
	public static int[] GetSubMeshVertexList(Mesh mesh, int subMeshIdx)
	{
		int triCount = mesh.GetTriangles(subMeshIdx).Length;
		int[] triangle = mesh.GetTriangles(subMeshIdx);
		
		
		int[] vertexIdxList = new int[triCount];
		for (int i = 0; i < triCount; i++)
		{
			vertexIdxList[i] = triangle[i];
		}
		
		return vertexIdxList;
	}
}
