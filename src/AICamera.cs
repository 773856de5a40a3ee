/*
 * Flies a camera along a closed path taken from a mesh. Each path point is the midpoint of a
 * vertex and its partner half the vertex list later. Update moves one tenth of a segment per
 * frame, keeps the camera at a fixed world offset and wraps back to the first point after the
 * last.
 */
using UnityEngine;

[System.Serializable]
public class AICamera : MonoBehaviour
	{
		public Mesh AI_mesh;
		
		private int AI_count ;
		private int AI_index ;
		private int sub_index ;
		private Vector3 center;
		private Vector3 direction;
		private float sqrdistance;
		
		/// <summary>
		/// The mesh is read as two equal rows of vertices, so with an odd vertex count the last
		/// vertex is never paired.
		/// </summary>
		public virtual void Start()  { AI_count = AI_mesh.vertexCount/2 ; }
		
/********************************************************************************************/		
		public virtual void Update() 
		{
			// sub_index runs 0 to 9, so the point moves 0, 0.1, … 0.9 of the way to the next
			// center, advancing after ten frames.
			Vector3 aipos = AICenter(AI_index) +  0.1f*sub_index * ( AICenter(CircleIndex(AI_index+1)) - AICenter(AI_index)) ;
			Vector3 CameraPos = aipos + Vector3.up*15f + Vector3.forward*15f;
			transform.position = CameraPos;
			transform.LookAt( aipos );
			
			sub_index ++ ;
			if(sub_index > 9) {sub_index = 0; AI_index ++ ; AI_index = CircleIndex(AI_index);}		

		}
		
/********************************************************************************************/
		public virtual int CircleIndex( int index )
		{
			// Wraps by one length only, e.g. with AI_count 50, 50 gives 0 and -1 gives 49.
			return  ( index <= AI_count-1 )?( ( index >=0)? index : index + AI_count ): index - AI_count ;
		}
		
/********************************************************************************************/		

		public virtual Vector3 AICenter(int index) 
		{
			Vector3 pos = new Vector3() ;
			Vector3 center = 0.5f * (  AI_mesh.vertices[index] +
							   AI_mesh.vertices[index + AI_count]  );
			// Mesh axes are remapped: x is mirrored and the mesh's y and z are swapped.
			pos.x = - center.x;
			pos.y =  center.z ;
			pos.z =  center.y ;
			return pos ;
		}
		
/******************************************************************************************/		

	}
