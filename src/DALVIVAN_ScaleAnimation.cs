/*
 * Pulses the scale forever, adding nextScale to every axis over one second and then reversing.
 */
using UnityEngine;
using DG.Tweening;

public class DALVIVAN_ScaleAnimation : MonoBehaviour
{
    [SerializeField] float nextScale;
    void Start()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOScale(Vector3.one * nextScale, 1).SetRelative(true)).SetLoops(-1, LoopType.Yoyo);
    }
}
