/*
 * Logs, as one JSON array, the lightmap assignment of every MeshRenderer under this object. This
 * lets that data be copied out of the console.
 */
using UnityEngine;
using System.Json;

public class ExportLightmapData : MonoBehaviour {

	// Use this for initialization
	void Start () {
		JsonArray arr = new JsonArray();
		foreach(MeshRenderer renderer in gameObject.GetComponentsInChildren<MeshRenderer>())
		{
			JsonObject data = new JsonObject();
			// Unity stores the tiling in x and y of lightmapScaleOffset and the offset in z and w,
			// which map to the keys tx, ty, ox and oy.
			data.Add("li", renderer.lightmapIndex);
			data.Add("tx", renderer.lightmapScaleOffset.x);
			data.Add("ty", renderer.lightmapScaleOffset.y);
			data.Add("ox", renderer.lightmapScaleOffset.z);
			data.Add("oy", renderer.lightmapScaleOffset.w);
			arr.Add(data);
		}
		Debug.Log (arr.ToString ());
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
