using UnityEngine;

/// <summary>
/// Keeps a horizontally scrolled map within its range. Offsets are world units from where the map
/// started under its parent: it can go LimitLeft to the left and LimitRight to the right.
/// </summary>
public class LimitMap : MonoBehaviour
{
    public float LimitLeft;
    public float LimitRight;

    private float startOffset;

    void Start()
    {
        startOffset = transform.position.x - transform.parent.position.x;
    }

    void Update()
    {
        float offset = transform.position.x - transform.parent.position.x - startOffset;
        float limited = Mathf.Clamp(offset, -LimitLeft, LimitRight);
        if (limited != offset)
        {
            transform.position = new Vector3(transform.parent.position.x + startOffset + limited, transform.position.y, transform.position.z);
        }
    }
}
