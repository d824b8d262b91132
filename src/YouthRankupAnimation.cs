/*
 * On Start, snaps to positionStart and, using DOTween, jumps in local space to positionEnd with
 * the given height, jump count, duration and InOutQuad easing.
 */
using UnityEngine;
using DG.Tweening;

public class YouthRankupAnimation : MonoBehaviour
{
    [SerializeField]
    Vector3 positionStart;
    [SerializeField]
    Vector3 positionEnd;
    [SerializeField]
    float power;
    [SerializeField]
    int numberJumps;
    [SerializeField]
    float duration;

    void Start()
    {
        transform.localPosition = positionStart;
        Execute();
    }

    /// <summary>
    /// Calling this again starts a new jump from the current position.
    /// </summary>
    public void Execute()
    {
        transform.DOLocalJump(positionEnd, power, numberJumps, duration).SetEase(Ease.InOutQuad);
    }
}
