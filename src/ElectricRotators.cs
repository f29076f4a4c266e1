/*
 * Couples two rotating parts. When one turns to an angle, the other's allowed range, on both its
 * RotatingObject and its finger input, moves to 90 degrees either side of that angle, and the
 * turned part's sign rotates to match.
 */
using UnityEngine;

public class ElectricRotators : MonoBehaviour
{
    public RotatingObject towerRotator;
    public RotatingObject lockRotator;
    public RotateWithFinger towerInput;
    public RotateWithFinger lockInput;
    public Transform towerSign;
    public Transform lockSign;
    public float tolerance = 10;
    public float target = 180;

    public void RotateTower(float angle)
    {
        // For example, a tower angle of 30 gives the lock a range of -60 to 120.
        lockRotator.maxAngle = angle + 90;
        lockRotator.minAngle = angle - 90;
        lockInput.maxAngle = angle + 90;
        lockInput.minAngle = angle - 90;
        towerSign.rotation = Quaternion.Euler(0, 0, angle);
    }

    public void RotateLock(float angle)
    {
        towerRotator.maxAngle = angle + 90;
        towerRotator.minAngle = angle - 90;
        towerInput.maxAngle = angle + 90;
        towerInput.minAngle = angle - 90;
        lockSign.rotation = Quaternion.Euler(0, 0, angle);
    }
}
