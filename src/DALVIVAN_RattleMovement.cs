using UnityEngine;

public class DALVIVAN_RattleMovement : MonoBehaviour
{
    [SerializeField]
    AnimationCurve transition;
    [SerializeField]
    float speed;
    [SerializeField]
    float strength;

    float delta;

    float initialY;
    // Start is called before the first frame update
    void Start()
    {
        // A random phase keeps copies out of step; the curve's wrap mode decides what happens once
        // delta passes its keys.
        delta = Random.Range(-1f, 1f);
        initialY = transform.localPosition.y;
    }

    // Update is called once per frame
    void Update()
    {
        delta += Time.deltaTime * speed;
        // The curve's output is scaled by strength and added to the starting height, so a curve
        // value of 0 means the object is at rest.
        transform.localPosition = new Vector3(transform.localPosition.x, initialY + transition.Evaluate(delta) * strength, transform.localPosition.z);
    }
}
