 using UnityEngine;
 
 /// <summary>
 /// Spins about the world Y axis at 100 degrees per second, independent of frame rate.
 /// </summary>
 public class Rotate : MonoBehaviour {
     Vector3 angle;
     // Start is called before the first frame update
     void Start() {
         angle = transform.eulerAngles;
     }
 
     // Update is called once per frame
     void Update() {
         angle.y += Time.deltaTime * 100;
         transform.eulerAngles = angle;
     }
 }
