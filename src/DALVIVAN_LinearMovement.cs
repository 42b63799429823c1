/*
 * Moves an object back and forth with DOTween. SetUp() starts a separate endless yo-yo tween for
 * each non-zero serialized axis, while SetUp(x, y) stores new amounts and rebuilds a single
 * looping sequence that moves both axes together.
 */
using UnityEngine;
using DG.Tweening;

public class DALVIVAN_LinearMovement : MonoBehaviour {

    [SerializeField] float quantityX;
    [SerializeField] float quantityY;
    Sequence sequence;
    void Start()
    {
    }

    public void SetUp()
    {
        if(Mathf.Abs(quantityX) > 0)
            transform.DOLocalMoveX(quantityX, 1).SetRelative(true).SetLoops(-1, LoopType.Yoyo);
        if(Mathf.Abs(quantityY) > 0)
            transform.DOLocalMoveY(quantityY, 1).SetRelative(true).SetLoops(-1, LoopType.Yoyo);
    }

    public void SetUp(float x, float y)
    {
        quantityX = x;
        quantityY = y;

        // Only the stored sequence is killed, so tweens started by SetUp() are not held here and
        // keep running.
        sequence.Kill();
        sequence = DOTween.Sequence();
        sequence.Append(transform.DOLocalMoveX(quantityX, 1).SetRelative(true));
        sequence.Join(transform.DOLocalMoveY(quantityY, 1).SetRelative(true));
        sequence.SetLoops(-1, LoopType.Yoyo);
    }
}
