/*
 * Swaps lightmap textures on child mesh renderers whose materials use either of the two listed
 * lightmapped shaders, taking each renderer's lightmap index, scale and offset from a JSON array
 * in order. Start applies start_lightmap; later applyLightMap calls pick another texture set from
 * the same data.
 */
using UnityEngine;
using System.Json;

public class ApplyLightmap2 : MonoBehaviour {

    public string json;
    public string json2;

    public int start_lightmap;
    public Texture[] textures;
    /// <summary>
    /// Start sets this before its first apply, which then writes scale and offset as well as the
    /// texture.
    /// </summary>
    bool _first_set = false;

	// Use this for initialization
	void Start () {
        _first_set = true;
        applyLightMap(start_lightmap);
	}
    public void applyLightMap(int val) {
        apply(json, val);
    }
    public void apply(string jsondata, int texture_id) {
        Texture texture = null;
        JsonArray jarr = JsonValue.Parse(jsondata) as JsonArray;
        MeshRenderer[] renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
        int entry = 0;
        for(int i = 0; i < renderers.Length; i++) {
            MeshRenderer r = renderers[i];
            // Renderers beyond the last entry are left untouched.
            if(entry >= jarr.Count) 
                return;
            JsonObject data = jarr[entry] as JsonObject;
            // The entry advances per renderer even when none of its materials matches.
            entry++;
            for(int m = 0; m < r.materials.Length; m++) {
                if(r.materials[m].shader.name == "Legacy Shaders/Lightmapped/Diffuse2" || r.materials[m].shader.name == "Legacy Shaders/Lightmapped/Diffuse") {
                    int li = (int)data["li"];
                    // Consecutive lightmap indices sit two slots apart, shifted by texture_id:
                    // texture_id 1 with li 2 reads textures[5].
                    texture = textures[texture_id + li * 2];
                    if(_first_set) {
                        r.materials[m].SetTextureScale("_LightMap", new Vector2((float)data["tx"], (float)data["ty"]));
                        r.materials[m].SetTextureOffset("_LightMap", new Vector2((float)data["ox"], (float)data["oy"]));
                    }
                    r.materials[m].SetTexture("_LightMap", texture);
                }
            }
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
