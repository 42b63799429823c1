/*
 * Drifts the object around its parent's origin by sampling Perlin noise along a counter that grows
 * with time. Each axis stays roughly centred on zero, spread by its multiplier, and the random
 * starting delta keeps separate objects out of step.
 */
using UnityEngine;

public class DALVIVAN_PerlinMovement : MonoBehaviour
{
    [HideInInspector]
    public float delta;
    [SerializeField]
    private float horizontalMultiplier;
    [SerializeField]
    private float verticalMultiplier;

    private void Start()
    {
        delta = Random.Range(-10f, 10f);
    }

    // Update is called once per frame
    void Update()
    {
        delta += Time.deltaTime;
        transform.localPosition = new Vector3(Mathf.PerlinNoise(delta, 0) * horizontalMultiplier - horizontalMultiplier / 2.0f, Mathf.PerlinNoise(0, delta) * verticalMultiplier - verticalMultiplier / 2.0f, -0.1f);
    }
}
