/*
 * Holds a lower and an upper float bound, fixed when the attribute is constructed.
 */
using UnityEngine;

/// <summary>
/// インスペクターで値を min〜max に収める指定.
/// </summary>
public class MyRangeAttribute : PropertyAttribute
{
    public readonly float min;
    public readonly float max;

    public MyRangeAttribute(float min, float max)
    {
        this.min = min;
        this.max = max;
    }
}
