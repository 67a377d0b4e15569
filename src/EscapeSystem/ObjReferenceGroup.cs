using UnityEngine;
using System.Collections.Generic;

namespace EscapeSystem
{
    public class ObjReferenceGroup : MonoBehaviour
    {
        /// <summary> ステージ管理. </summary>
        private BaseGameManager manager;

        /// <summary>
        /// This is not serialized, so the list starts empty on every load.
        /// </summary>
        [System.NonSerialized]
        private List<EscapeSystem.ObjReferenceInterface.IReference> objs =
                new List<EscapeSystem.ObjReferenceInterface.IReference>();


        /// <summary> 初期化処理. </summary>
        /// <param name="_manager"> ステージ管理者. </param>
        public void Init(BaseGameManager _manager) {
            manager = _manager;
        }


        /// <summary>
        /// コンポーネントの取得.
        /// </summary>
        /// <typeparam name="T"> objs型. </typeparam>
        /// <returns> 指定コンポーネント.</returns>
        public T GetInstance<T>() {
            // This looks only on this GameObject and returns null when no such component is there.
            return this.gameObject.GetComponent<T>();
        }
    }
}
