/*
 * Cuts one submesh out of a mesh into a new mesh of its own. It keeps only the vertices and UVs
 * that the submesh's triangles use, renumbers the indices to that shorter list, and recalculates
 * normals instead of copying them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public static class MeshCreationHelper {

	public static Mesh CreateMesh(Mesh oldMesh, int subIndex) {
		Mesh newMesh=new Mesh();

		List<int> newTriangles = new List<int>();
		newTriangles.AddRange(oldMesh.GetTriangles(subIndex));

		List<Vector3> newVertices=new List<Vector3>();
		List<Vector2> newUVs = new List<Vector2>();
		
		Dictionary<int,int> replacedIndices=new Dictionary<int,int>();
		int currentIndex=0;

		for(int i=0; i<oldMesh.vertices.Length; i++) {
			if (newTriangles.Contains(i)) {
				newVertices.Add(oldMesh.vertices[i]);
				newUVs.Add(oldMesh.uv[i]);

				// Maps each old index to its new one, in old order: if only vertices 3 and 7 are
				// used, 3 becomes 0 and 7 becomes 1.
				replacedIndices.Add(i, currentIndex);

				currentIndex++;
			}
		}
		
		int[] newindices=new int[newTriangles.Count];
		for(int q=0; q<newTriangles.Count; q++) {
			newindices[q]=replacedIndices[newTriangles[q]];
		}
		
		newMesh.vertices=newVertices.ToArray();
		newMesh.uv=newUVs.ToArray();
		newMesh.triangles=newindices;

		newMesh.RecalculateBounds();
		newMesh.RecalculateNormals();

		return newMesh;
	}
}
