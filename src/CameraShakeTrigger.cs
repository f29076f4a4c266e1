/*
 * Shakes the camera for a set time: ShakeCamera starts a coroutine that, every frame until
 * duration has passed, sets the active camera behaviour's offset to a random direction scaled by
 * intensity, then resets the offset to zero.
 */
using UnityEngine;
using System.Collections;

public class CameraShakeTrigger : MonoBehaviour
{
   public float duration = 0.5f;
   public float intensity = 0.03f;

    public void ShakeCamera()
    {
        StartCoroutine(Shaking());
    }

    IEnumerator Shaking()
    {
        float elapsedTime = 0.0f;

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;

            CameraController.instance.activeBehavior.offset = Random.onUnitSphere * intensity;
            
           yield return new WaitForEndOfFrame();
        }

        elapsedTime = 0;

        CameraController.instance.activeBehavior.offset = Vector2.zero;
    }
}
