/*
 * Shared stage types: a delegate for key sequences, serializable UnityEvent subclasses carrying a
 * float or a Color, an init interface for stage objects, and concrete ReorderableArray lists.
 */
using System.Collections.Generic;
using Malee;
using UnityEngine;
using UnityEngine.Events;

namespace StageExtension
{
    /// <summary> 入力されたキーの並びを受け取る. </summary>
    public delegate void PushedKeyCheck(List<int> values);

    /// <summary>
    /// UnityEvent&lt;T&gt; is generic, so a concrete Serializable subclass gives the inspector a
    /// type it can store and show.
    /// </summary>
    [System.Serializable]
    public class ChangeAlpha : UnityEvent<float> { }

    [System.Serializable]
    public class ChangeColor : UnityEvent<Color> { }

    /// <summary> ステージ開始時に管理者から初期化されるオブジェクト. </summary>
    public interface IStageObject
    {
        void Init(BaseGameManager manager);
    }

    /// <summary>
    /// Each list is a named subclass so the inspector has one concrete type per element type to
    /// serialize and draw as a reorderable list.
    /// </summary>
    [System.Serializable]
    public class BgObjEventList : ReorderableArray<EscapeSystem.BgObjEvent> { }

    [System.Serializable]
    public class ColorList : ReorderableArray<Color> { }

    [System.Serializable]
    public class ButtonSpriteList : ReorderableArray<ButtonSprite> { }

    [System.Serializable]
    public class Collider2DList : ReorderableArray<Collider2D> { }

    [System.Serializable]
    public class SpriteRenderList : ReorderableArray<SpriteRenderer> { }

    [System.Serializable]
    public class GameObjectList : ReorderableArray<GameObject> { }

    [System.Serializable]
    public class StringList : ReorderableArray<string> { }
}
