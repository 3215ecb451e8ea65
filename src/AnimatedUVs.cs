/*
 * Scrolls a texture on one of the renderer's materials, adding uvAnimationRate times frame time to
 * a running offset every frame.
 */
using UnityEngine;

public class AnimatedUVs : MonoBehaviour
{
    public int materialIndex;
    public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);
    public string textureName = "_MainTex";

    Vector2 uvOffset = Vector2.zero;
	
    void LateUpdate()
    {	
        uvOffset += (uvAnimationRate * Time.deltaTime);
        if (renderer.enabled)
        {
            renderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
        }
    }
}
