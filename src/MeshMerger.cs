/*
 * Merges several meshes into one skinned mesh on this object, so they draw through one renderer
 * while each part still follows its own transform. DoMerge collects the filters, using the
 * children when none are assigned, and sums the array sizes. It then copies each source's
 * vertices, normals, UVs and offset triangles into combined arrays. Each source becomes one bone
 * with an identity bind pose, and its own renderer is disabled. Finally, this object's
 * MeshRenderer is replaced by a SkinnedMeshRenderer holding the result.
 */
using UnityEngine;

public class MeshMerger: MonoBehaviour {
    public MeshFilter[] meshFilters;
    public Material[] materials;
    
    void DoMerge(){
        
        if (meshFilters.Length == 0) {
			// GetComponentsInChildren also returns this object's own MeshFilter, if it has one.
			Component[] tempFilters = GetComponentsInChildren(typeof(MeshFilter));		
			meshFilters = new MeshFilter[tempFilters.Length];
			int tempc=0;
			foreach(Component m in tempFilters){
				meshFilters[tempc++]=(MeshFilter)m;
			}
		}
        
        // INITIALIZE LENGTHS
        int vertexLength=0;
        int normalLength=0;
        int triangleLength=0;
        int uvLength=0;
        foreach(MeshFilter m in meshFilters) {
            vertexLength+=m.mesh.vertices.Length;
            normalLength+=m.mesh.normals.Length;
            triangleLength+=m.mesh.triangles.Length;
            uvLength+=m.mesh.uv.Length;

            // Materials come from the first filter whose renderer has any; once the array is
            // filled, later filters are skipped.
            if (materials.Length == 0) {
				materials = new Material[m.gameObject.renderer.materials.Length];

                for(int j = 0; j < m.gameObject.renderer.materials.Length; j++) {
                    materials[j] = m.gameObject.renderer.materials[j];
                }
			}
        }
		
		// CREATE NEW THINGS
		Vector3[] vertices=new Vector3[vertexLength];
		Vector3[] normals=new Vector3[normalLength];
		Transform[] bones=new Transform[meshFilters.Length];
		Matrix4x4[] bindPoses=new Matrix4x4[meshFilters.Length];
		BoneWeight[] weights=new BoneWeight[vertexLength];
		int[] triangles=new int[triangleLength];
		Vector2[] uvs = new Vector2[uvLength];

        int z=0; int z2=0; int z3=0; int z4=0;
        int w=0;
        foreach(MeshFilter m in meshFilters){
			// map triangles
			foreach(int i in m.mesh.triangles){
				// Triangles are mapped before the vertex loop advances z, so z is the count of
				// vertices already copied: after a 24-vertex mesh, index 0 of the next mesh
				// becomes 24.
				triangles[z3++]=i+z;
			}
			
			// map bones
			bones[w]=m.transform;
			bindPoses[w]=Matrix4x4.identity;
			
			// map vertex weights
			foreach(Vector3 v in m.mesh.vertices){
				// Full weight on bone w binds every vertex of this source rigidly to that source's
				// transform.
				weights[z].weight0=1f;
				weights[z].boneIndex0=w;
				vertices[z++]=v;
			}
			
			// map normals
			foreach(Vector3 v in m.mesh.normals){
				normals[z2++]=v;
			}

			// map UVs
			foreach(Vector2 u in m.mesh.uv){
				uvs[z4++]=u;
			}
			
			w++;
			
			// disable old mesh renderer
			MeshRenderer temp=m.gameObject.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
			if(temp){
				temp.enabled=false;
			}
        }
		
		// ASSIGN BONES AND WEIGHTS
		Mesh m2=new Mesh();
		m2.name=gameObject.name;
		m2.vertices=vertices;
		m2.normals=normals;
		m2.boneWeights=weights;
		m2.uv = uvs;
		m2.triangles=triangles;
		m2.bindposes=bindPoses;
        
        // APPLY TO SKINNED MESH RENDERERS
        // An object holds one renderer, so this object's own mesh renderer makes way first.
        if (GetComponent(typeof(MeshRenderer))) DestroyImmediate(GetComponent(typeof(MeshRenderer)));
        SkinnedMeshRenderer r=gameObject.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
        r.sharedMesh=m2;
        r.bones=bones;
        
        renderer.materials=materials;
    }
}
