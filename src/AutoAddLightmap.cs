/*
 * On start, asks Battle.shared to apply lightmap lightmap_num, which defaults to 1.
 */
using UnityEngine;

public class AutoAddLightmap : MonoBehaviour
{
    public int lightmap_num = 1;

    void Start()
    {
        Battle.shared.applyLightmap(lightmap_num);
    }

    void Update()
    {
    }
}
