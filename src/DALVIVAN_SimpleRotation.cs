/*
 * Spins the object about z at rotationSpeed degrees per scaled second.
 */
using UnityEngine;

public class DALVIVAN_SimpleRotation : MonoBehaviour
{
    [SerializeField] float rotationSpeed;
    void Update()
    {
        transform.Rotate(new Vector3(0, 0, (Time.deltaTime * rotationSpeed)));
    }
}
