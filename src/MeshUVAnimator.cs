/*
 * Scrolls the main texture horizontally at speed per second by rewriting its offset on every
 * frame.
 */
using UnityEngine;

public class MeshUVAnimator : MonoBehaviour
{
    MeshRenderer renderer;
    public float speed = 1.0f;
    float offset;

    void Awake()
    {
        offset = 0.0f;
        renderer = GetComponent<MeshRenderer>();
        // The offset is set on the shared material, so every renderer using that material scrolls
        // together.
        renderer.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(offset, 0.0f));
    }

    void Update()
    {
        offset += speed * Time.deltaTime;
        // The % operator keeps the offset inside (-1, 1). A negative speed stays negative; for
        // example, -1.3 becomes -0.3.
        offset = offset % 1.0f;
        renderer.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(offset, 0.0f));
    }
}
