/*
 * Scrolls the shared material's main texture along y. Each frame adds speed_y times Mainn.delta
 * times 0.001 to the offset, which starts from the material's own offset read in Start.
 */
using UnityEngine;

public class MoveTexture : MonoBehaviour
{
    private Material _material;

    private Vector2 _offset;

    public float speed_x;

    public float speed_y;

    void Start()
    {
        Renderer rend = this.gameObject.GetComponent<Renderer>();
        this._material = rend.sharedMaterial;
        this._offset = this._material.GetTextureOffset("_MainTex");
    }

    void Update()
    {
        this._offset.y += this.speed_y * Mainn.delta * 0.001f;
        this._material.SetTextureOffset("_MainTex", this._offset);
    }
}
