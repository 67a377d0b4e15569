/*
 * Tracks a ship assembled from five parts, each addressed by one index, 0 to 4, into the parts
 * tweens, guide renderers and check renderers. A Get method shows the part's check sprite, plays
 * its tween and sets its bit in getflag; the matching TweenFinish method hides that part's guide,
 * refreshes IsComplete and raises that part's event.
 */
using Malee;
using System;
using UnityEngine;

public class Ship : MonoBehaviour
{
    [SerializeField, Reorderable]
    private SpriteTweenList parts;
    [SerializeField, Reorderable]
    private StageExtension.SpriteRenderList guides;
    [SerializeField, Reorderable]
    private StageExtension.SpriteRenderList checks;

    /// <summary>
    /// Bit i is set once part i is gotten, so all five bits together give 31.
    /// </summary>
    int getflag;

    public bool IsComplete { get; private set; }
    public event Action OnWoodBaseFinish;
    public event Action OnOarFinish;
    public event Action OnRopeFinish;
    public event Action OnSailFinish;
    public event Action OnSupportFinish;

    private void GetPrts(int index)
    {
        checks[index].enabled = true;
        parts[index].Play();
    }

    public void GetWoodBase()
    {
        GetPrts(0);
        getflag |= (1 << 0);
    }

    public void GetOar()
    {
        GetPrts(1);
        getflag |= (1 << 1);
    }

    public void GetRope()
    {
        GetPrts(2);
        getflag |= (1 << 2);
    }

    public void GetSail()
    {
        GetPrts(3);
        getflag |= (1 << 3);
    }

    public void GetSupport()
    {
        GetPrts(4);
        getflag |= (1 << 4);
    }

    private void TweenFinish(int index, Action finish)
    {
        if (guides[index] != null)
        {
            guides[index].enabled = false;
        }

        // This reads the bits set by the Get calls, so completion can turn true on any part's
        // tween finish once all five parts are gotten.
        IsComplete = getflag == 31;

        finish?.Invoke();
    }

    public void WoodBaseTweenFinish()
    {
        TweenFinish(0, OnWoodBaseFinish);
    }

    public void OarTweenFinish()
    {
        TweenFinish(1, OnOarFinish);
    }

    public void RopeTweenFinish()
    {
        TweenFinish(2, OnRopeFinish);
    }

    public void SailTweenFinish()
    {
        TweenFinish(3, OnSailFinish);
    }

    public void SupportTweenFinish()
    {
        TweenFinish(4, OnSupportFinish);
    }

    [Serializable]
    public class SpriteTweenList : ReorderableArray<SpriteGroupTweenAlpha> { }
}
