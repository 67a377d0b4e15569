/*
 * Relays button taps to C# events that other code subscribes to.
 */
using System;
using UnityEngine;

public class UIHome : MonoBehaviour {

    /// <summary> Startボタンタップイベント. </summary>
    public event Action OnStartEvent = delegate { };
    /// <summary> お問合せボタンタップイベント. </summary>
    public event Action OnMailEvent = delegate { };
    /// <summary> プライバシーポリシーボタンタップイベント. </summary>
    public event Action OnPolicyEvent = delegate { };

    /// <summary>
    /// Each event starts with an empty delegate, so invoking it with no subscribers does not throw
    /// a null reference.
    /// </summary>
    public void OnStart() {
        OnStartEvent();
    }

    public void OnMail() {
        OnMailEvent();
    }

    public void OnPolicy() {
        OnPolicyEvent();
    }
}
