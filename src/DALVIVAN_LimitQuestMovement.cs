using UnityEngine;

/// <summary>
/// Keeps a vertically scrolled list within its range. Offsets are world units from where the list
/// started under its parent: it can go LimitUp (a negative value) down and LimitDown up.
/// </summary>
public class DALVIVAN_LimitQuestMovement : MonoBehaviour
{
    public float LimitUp;
    public float LimitDown;

    private float startOffset;

    void Start()
    {
        startOffset = transform.position.y - transform.parent.position.y;
    }

    void Update()
    {
        float offset = transform.position.y - transform.parent.position.y - startOffset;
        float limited = Mathf.Clamp(offset, LimitUp, LimitDown);
        if (limited != offset)
        {
            transform.position = new Vector3(transform.position.x, transform.parent.position.y + startOffset + limited, transform.position.z);
        }
    }
}
