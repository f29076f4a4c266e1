/*
 * Cycles the material's main texture through noiseSamples, moving to the next one every speed
 * seconds and wrapping to the first after the last; any time past speed is dropped at each switch.
 */
using UnityEngine;

public class NoiseCameraEffect : MonoBehaviour
{
    public Material mat;
    public Texture2D[] noiseSamples;
    public float speed = .25f;

    private int index;
    private float elapsedTime;

    public void LateUpdate() 
    {
        elapsedTime += Time.deltaTime;
        if(elapsedTime >= speed)
        {
            mat.mainTexture = noiseSamples[index ++]; 
            if(index >= noiseSamples.Length)
                index = 0;
            elapsedTime = 0f;
        }
    }
}
