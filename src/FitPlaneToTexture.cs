/*
 * Runs once at Awake to fit a quad to a texture's aspect ratio, then removes itself. It scales the
 * chosen local axis by height over width and the BoxCollider size on that axis by the inverse, so
 * the collider's world extent on that axis stays the same. It also stretches the mesh V
 * coordinates by the same ratio.
 */
using UnityEngine;

public class FitPlaneToTexture : MonoBehaviour
{
	public enum Axis { x, y, z }

	public Axis axisToUse;

	public bool autoDetectTextureRatio = false;
	
	public float heightToWidth = 0;
	
	public bool useMiddleAsOrigin = true;

	void Awake ()
	{
		// A zero ratio stays zero instead of being divided by, and the check below then stops
		// processing.
		float widthToHeight = Mathf.Approximately(heightToWidth, 0) ? 0 : 1/heightToWidth;

		if (autoDetectTextureRatio)
		{
			Texture2D mainTexture = renderer.sharedMaterial.mainTexture as Texture2D;

			if (mainTexture == null)
			{
				Debug.Log("No main texture found on shared material");
				return;
			}

			// For example, a 512 high by 256 wide texture gives heightToWidth 2 and widthToHeight
			// 0.5.
			heightToWidth = (float)mainTexture.height / (float)mainTexture.width;
			widthToHeight = 1/heightToWidth;
		}

		if (Mathf.Approximately(heightToWidth, 0) || Mathf.Approximately(widthToHeight, 0))
		{
			Debug.Log("Height to width ratio is zero, won't process mesh.");
			return;
		}
		
		BoxCollider boxCollider = collider as BoxCollider;
		
		if (boxCollider != null)
		{
			Vector3 size = boxCollider.size;
			
			if (axisToUse == Axis.x)
			{
				size.x *= widthToHeight;
			}
			else if (axisToUse == Axis.y)
			{
				size.y *= widthToHeight;
			}
			else if (axisToUse == Axis.z)
			{
				size.z *= widthToHeight;
			}
			boxCollider.size = size;
		}
		
		Vector3 localScale = transform.localScale;
		
		if (axisToUse == Axis.x)
		{
			localScale.x *= heightToWidth;
		}
		else if (axisToUse == Axis.y)
		{
			localScale.y *= heightToWidth;
		}
		else if (axisToUse == Axis.z)
		{
			localScale.z *= heightToWidth;
		}
		
		transform.localScale = localScale;
		
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		
		if (meshFilter != null)
		{
			Mesh mesh = meshFilter.mesh;
			
			if (mesh != null)
			{
				Vector2[] uv = mesh.uv;
				
				for (int i = 0; i < uv.Length; ++i)
				{
					Vector2 newUV = uv[i];

					if (useMiddleAsOrigin)
					{
						// Scaling around 0.5 keeps the texture centred; with a ratio of 2, V 0
						// becomes -0.5 and V 1 becomes 1.5.
						newUV.y -= 0.5f;
						newUV.y *= heightToWidth;
						newUV.y += 0.5f;
					}
					else
					{
						newUV.y *= heightToWidth;
					}

					uv[i] = newUV;
				}
				
				mesh.uv = uv;
			}
		}
		
		// Only this component is removed, so the fitting happens exactly once.
		Destroy(this);
	}
}
