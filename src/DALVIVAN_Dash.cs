/*
 * One second after Start, and every second after that, punches the object 1.2 units left over 0.45
 * seconds. It then restores the PerlinMovement delta that was read before the punch.
 */
using UnityEngine;
using DG.Tweening;

public class DALVIVAN_Dash : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
        InvokeRepeating("DoDash", 1f, 1f);
    }


    public void DoDash()
    {
        float savedDelta = GetComponent<DALVIVAN_PerlinMovement>().delta;

        Sequence sq = DOTween.Sequence();
        sq.Join(this.transform.DOPunchPosition(Vector3.left * 1.2f,0.45f)).OnComplete(delegate ()
        {
            GetComponent<DALVIVAN_PerlinMovement>().delta = savedDelta;
        });
    }
}
