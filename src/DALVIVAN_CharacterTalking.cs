using UnityEngine;

public class DALVIVAN_CharacterTalking : MonoBehaviour
{
    float delta = 6;

// Update is called once per frame
private void Update()
    {
        // PingPong over 0..12 minus 6 swings between -6 and +6 degrees. delta starts at 6, so the
        // first frame sits at 0.
        transform.rotation = Quaternion.Euler(0, 0, Mathf.PingPong(delta, 12) - 6);
        // Unscaled time at 6 per second keeps it moving while timeScale is 0. One side-to-side
        // swing takes 2 seconds.
        delta += Time.unscaledDeltaTime * 6;
    }
}
