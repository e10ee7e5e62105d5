/*
 * Copies baked lightmap settings onto each child renderer from a JSON array, pairing the i-th
 * renderer with the i-th entry; Start applies the first data set.
 */
using UnityEngine;
using System.Json;

public class ApplyLightmap : MonoBehaviour {

    public string json;
    public string json2;

	// Use this for initialization
	void Start () {
        applyLightMap(1);
	}
    public void applyLightMap(int val) {
        Debug.LogWarning("apply "+val);
        // 1 picks json; any other value picks json2.
        if(val == 1)
            apply(json);
        else
            apply(json2);
    }
    public void apply(string jsondata) {
        JsonArray jarr = JsonValue.Parse(jsondata) as JsonArray;
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
        for(int i = 0; i < renderers.Length; i++) {
            Renderer r = renderers[i];
            JsonObject data = jarr[i] as JsonObject;
            // Entries need li, tx, ty, ox and oy; the vector holds scale in x,y and offset in z,w.
            r.lightmapIndex = (int)data["li"];
            r.lightmapScaleOffset = new Vector4((float)data["tx"], (float)data["ty"], (float)data["ox"], (float)data["oy"]);
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
