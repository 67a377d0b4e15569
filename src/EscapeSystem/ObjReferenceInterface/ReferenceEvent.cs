using UnityEngine;
using UnityEngine.UI;
using EscapeSystem;
using EscapeSystem.ObjReferenceInterface;

namespace EscapeSystem.ObjReferenceInterface
{
    /// <summary>
    /// Shared fields for subclasses: the stage manager, the show and close callbacks, and whether
    /// text was shown.
    /// </summary>
    public class ReferenceEvent : MonoBehaviour
    {
        /// <summary> ステージ管理. </summary>
        protected BaseGameManager manager;

        /// <summary> 照らされた時、呼ばれる関数. </summary>
        public Event.Show OnShow; 
        /// <summary> 消えた時、呼ばれる関数. </summary>
        public Event.Close OnClose;
        /// <summary> テキスト表示後 true が入る. </summary>
        protected bool istextshow;
    }
}
