/*
 * Builds a row of copies of a prefab at multiples of offset. Each copy is given the prefab's
 * lightmap index and scale/offset.
 */
using UnityEngine;

public class lightMapAssign : MonoBehaviour {
	public GameObject prefab;
	public Vector3 offset;
	/// <summary>
	/// The count includes the prefab itself, so 5 makes four copies, and 1 or less makes none.
	/// </summary>
	public int tunnelPieces = 5;

	// Use this for initialization
	void Start () {
		Renderer prefabRenderer = prefab.GetComponent<Renderer> ();
		int lightmapIndex = prefabRenderer.lightmapIndex;
		Vector4 lightmapScaleOffset = prefabRenderer.lightmapScaleOffset;

		for (int i = 1; i < tunnelPieces; i++) 
		{
			// Positions are absolute world positions, not relative to the prefab. With an offset
			// of (0,0,10), copies land at z = 10, 20, 30 and 40.
			GameObject copy = Instantiate(prefab, new Vector3(i*offset.x, i*offset.y, i*offset.z), Quaternion.identity) as GameObject;
			Renderer renderer = copy.GetComponent<Renderer>();
			// The lightmap index and scale/offset are copied by hand so every piece samples the
			// same lightmap region as the prefab.
			renderer.lightmapIndex = lightmapIndex;
			renderer.lightmapScaleOffset = lightmapScaleOffset;
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
