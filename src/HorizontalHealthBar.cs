/*
 * Shrinks a mesh along one chosen axis to show a fill fraction. Start copies the mesh's vertices
 * and UVs, records the smallest and largest positions on that axis along with the UV x at each,
 * and keeps two vertex indices at the far end. SetPercentage moves those two vertices toward the
 * near end and moves their UV x in proportion, so the texture is cropped rather than squashed, and
 * the renderer is hidden at zero.
 */
using UnityEngine;


public class HorizontalHealthBar : MonoBehaviour {
	
	//what axis it shows?
	public enum Axes {x, y, z};
	
	//used to determine how mesh looks horizontally
	private int firstVertexIdx = -1;
	private int secondVertexIdx = -1;
	
	//how big?
	private float startPos = Mathf.Infinity; // left, same UV as endUv
	private float endPos = Mathf.NegativeInfinity; // right same UV as startUv
	
	//uses which axis
	public Axes axis;
	
	//mesh references
	private Mesh mesh;
	private Vector3[] originalVertices, workingVertices;
	private Vector2[] originalUvs, workingUvs;
	
	
	//UV for uhh left and right side would be nice, please
	private float startUv = Mathf.Infinity;
	private float endUv = Mathf.NegativeInfinity;
	
	void Start() {
		// MeshFilter.mesh gives this object its own mesh instance, so these edits affect only this
		// bar.
		mesh = GetComponent<MeshFilter>().mesh;
		
		originalVertices = mesh.vertices;
		workingVertices = new Vector3[originalVertices.Length];
		originalVertices.CopyTo(workingVertices, 0);
		
		originalUvs = mesh.uv;
		workingUvs = new Vector2[originalUvs.Length];
		originalUvs.CopyTo(workingUvs, 0);
		
		for(int i = 0; i < originalVertices.Length; i ++) {
			float position = GetAxisPos(originalVertices[i], axis);
			
			// The UV always reads its x component, whatever axis the geometry uses.
			float uvPosition = GetAxisPos(originalUvs[i], Axes.x);
			
			//find which is the farthest left
			if(position < startPos) {
				startPos = position;
				
				startUv = uvPosition;
			}
			
			//find the vertices that are right.
			if(position > endPos) {
				endPos = position;
				
				endUv = uvPosition;
				
				firstVertexIdx = i;
			}
			else if(Mathf.Approximately(position, endPos)) {
				secondVertexIdx = i;
			}
		}
	}
	
	public void SetPercentage(float percentage) {
		if(workingVertices == null) {
			return;
		}
		
		// A fraction of about zero hides the bar instead of collapsing its end vertices onto the
		// start.
		if(Mathf.Approximately(percentage, 0)) {
			renderer.enabled = false;
			return;
		}
		else {
			renderer.enabled = true;
		}
		
		// With startPos -0.5, endPos 0.5 and percentage 0.25, newPos is -0.25; Lerp clamps
		// percentage to the range 0 to 1.
		float newPos = Mathf.Lerp(startPos, endPos, percentage);
		
		// Each call starts from the original vertices, so repeated calls replace the last result
		// instead of building on it.
		workingVertices[firstVertexIdx] = SetAxisPos(originalVertices[firstVertexIdx], newPos, axis);
		workingVertices[secondVertexIdx] = SetAxisPos(originalVertices[secondVertexIdx], newPos, axis);
		
		//fiddle with uvs
		//left~0, right~1
		
		float newUv = startUv + (endUv - startUv) * percentage;
		
		
		// UV x is interpolated the same way but without clamping: startUv 0, endUv 1 and 0.25 give
		// 0.25, so the bar shows the left quarter of the texture.
		workingUvs[firstVertexIdx].x = workingUvs[secondVertexIdx].x = newUv;
		mesh.uv = workingUvs;
		
		mesh.vertices = workingVertices;
	}
	
	#region Utilites
	
	private float GetAxisPos(Vector3 vert, Axes _axis) {
		if(_axis == Axes.x) {
			return vert.x;
		}
		else if(_axis == Axes.y) {
			return vert.y;
		}
		else {
			return vert.z;
		}
	}
	
	private float GetAxisPos(Vector2 vert, Axes _axis) {
		if(_axis == Axes.x) {
			return vert.x;
		}
		else if(_axis == Axes.y) {
			return vert.y;
		}
		else {
			Debug.Log("Can't get z component of a Vector2. Returning zero.");
			return 0;
		}
	}

	private Vector3 SetAxisPos(Vector3 vert, float axisPos, Axes _axis) {
		if(_axis == Axes.x) {
			return new Vector3(axisPos, vert.y, vert.z);
		}
		else if(_axis == Axes.y) {
			return new Vector3(vert.x, axisPos, vert.z);
		}
		else {
			return new Vector3(vert.x, vert.y, axisPos);
		}
	}
	
	private Vector2 SetAxisPos(Vector2 vert, float axisPos, Axes _axis) {
		if(_axis == Axes.x) {
			return new Vector2(axisPos, vert.y);
		}
		else if(_axis == Axes.y) {
			return new Vector2(vert.x, axisPos);
		}
		else {
			Debug.Log("Can't set z component of a Vector2. Returning original Vector2.");
			return vert;
		}
	}
	
	#endregion
}
