/*
 * Spins two ray layers around their z axes at independent speeds in degrees per second, scaled by
 * frame time.
 */
using UnityEngine;

public class ShineController : MonoBehaviour
{
    public Transform RaysLayer1;
    public Transform RaysLayer2;
    public float RotationSpeed1 = 1;
    public float RotationSpeed2 = 1;

	public void Update ()
    {
        RaysLayer1.transform.Rotate(0, 0, RotationSpeed1 * Time.deltaTime);
        RaysLayer2.transform.Rotate(0, 0, RotationSpeed2 * Time.deltaTime);
    }
}
