/*
 * Rotates this UI element to face one of four directions and places it marginValue units from a
 * target RectTransform on that side, plus an offset, then restarts its DALVIVAN_LinearMovement
 * bobbing. Start applies the serialized target and direction, and pressing M applies them again at
 * runtime.
 */
using UnityEngine;
using UnityEngine.UI;

public class DALVIVAN_LookAtElement : MonoBehaviour
{
    [SerializeField] private RectTransform target;
    [SerializeField] private DIRECTION direction;
    [SerializeField] float marginValue = 100f;
    [SerializeField] float linearMovementX = 25;
    [SerializeField] float linearMovementY;
    [SerializeField] float offsetX;
    [SerializeField] float offsetY;

    public enum DIRECTION { UP, DOWN, LEFT, RIGHT }

    void Start()
    {
        SetUp(target, direction);
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            SetUp(target, direction);
        }
    }
    /// <summary>
    /// A null target returns before any change. This object needs its own RectTransform and a
    /// DALVIVAN_LinearMovement.
    /// </summary>
    public void SetUp(RectTransform target, DIRECTION direction)
    {
        if (target == null)
            return;

        // Only the target is stored, so the M key always reapplies the serialized direction.
        this.target = target;
        Vector3 dir = Vector3.zero;
        // Each case pairs a placement direction with a z rotation: UP 0, DOWN 180, LEFT 90 and
        // RIGHT -90 degrees.
        switch (direction)
        {
            case DIRECTION.DOWN:
                dir = Vector3.down;
                GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0, 0, 180));
                break;
            case DIRECTION.UP:
                dir = Vector3.up;
                GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                break;
            case DIRECTION.LEFT:
                dir = Vector3.left;
                GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                break;
            case DIRECTION.RIGHT:
                dir = Vector3.right;
                GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0, 0, -90));
                break;
        }
        // The bobbing sequence is rebuilt before the element is moved to its new position.
        GetComponent<DALVIVAN_LinearMovement>().SetUp(linearMovementX, linearMovementY);
        // World position. With the target at (500, 300), LEFT, a margin of 100 and zero offsets,
        // the element lands at (400, 300).
        GetComponent<RectTransform>().position = target.position + dir * marginValue + new Vector3(offsetX, offsetY);


    }
}
