/*
 * Wraps a serialized Animator with helpers for waiting on layer-0 states, replaying states and
 * setting parameters. SetBool stores the change in _onEnableAction while the object is inactive in
 * the hierarchy, and OnEnable replays that queue and then clears it. OnComplete runs a callback
 * once the current state passes normalized time 1.
 */
using System;
using System.Collections;
using UnityEngine;

public class SuccessCardAnimationController : MonoBehaviour
{
    [SerializeField]
    private Animator _animator;

    /// <summary>
    /// Holds deferred SetBool calls in the order they were made, so when a name is queued more than
    /// once, the last value wins on replay.
    /// </summary>
    private Action _onEnableAction;

    public IEnumerator WaitForStateByName(string stateName)
    {
        yield return new WaitUntil(() => _animator.GetCurrentAnimatorStateInfo(0).IsName(stateName));
    }

    public bool IsNomalizedTimeOver(float time = 1f)
    {
        return _animator.GetCurrentAnimatorStateInfo(0).normalizedTime > time;
    }

    public void Replay(string stateName = null)
    {
        if (stateName != null)
        {
            _animator.Play(stateName);
            return;
        }

        _animator.Play(0);
    }

    public void SetTrigger(string triggerName)
    {
        _animator.SetTrigger(triggerName);
    }

    public void ReSetTrigger(string triggerName)
    {
        _animator.ResetTrigger(triggerName);
    }

    public void SetBool(string triggerName, bool value)
    {
        if (gameObject.activeInHierarchy)
        {
            _animator.SetBool(triggerName, value);
            return;
        }

        _onEnableAction += () => { _animator.SetBool(triggerName, value);};
    }

    private void OnEnable()
    {
        if (_onEnableAction == null)
        {
            return;
        }

        _onEnableAction();
        _onEnableAction = null;
    }

    public void OnComplete( Action callback )
    {
        // The wait runs as a coroutine on this component, so the callback never runs if the object
        // is deactivated or destroyed first.
        StartCoroutine( WaitForNomalizedTime( 1f, callback ) );
    }

    private IEnumerator WaitForNomalizedTime( float time, Action callback = null )
    {
        yield return new WaitUntil(
            () => { return IsNomalizedTimeOver( time ); } );
        if (callback != null)
        {
            callback();
        }
    }
}
