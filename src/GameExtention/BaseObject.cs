/*
 * Base component whose IsActive reads and sets the GameObject's own active flag, not whether its
 * parents are active.
 */
using UnityEngine;

namespace GameExtention
{
    /// <summary>
    /// 表示の ON/OFF を持つオブジェクトの基底.
    /// </summary>
    public class BaseObject : MonoBehaviour
    {
        public bool IsActive
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }
    }
}
