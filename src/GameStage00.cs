/*
 * Stage-specific manager that finishes the base initialization before handing itself to
 * stagebehavior. Until the stage is cleared, it shakes the escape door instead of opening it.
 */
using UnityEngine;
using System.Collections;

public class GameStage00 : BaseGameManager {
    
    #region override
    /// <summary>
    /// 初期化処理.
    /// </summary>
    protected override IEnumerator IInit() {
        // 初期化.
        yield return StartCoroutine(base.IInit());
        stagebehavior.Init(this);
    }

    /// <summary>
    /// フェード終了時処理.
    /// </summary>
    protected override IEnumerator IFadeEnd() {
        // フェードアウト終了.
        yield return StartCoroutine(base.IFadeEnd());
    }

    protected override void EscapeDoorOpen(bool isfirst = true) {
        if (!IsCleared) {
            GetEscapeDoor.OnTap();
        }
        else {
            // Once the stage is cleared, the base open behavior runs.
            base.EscapeDoorOpen();
        }
    }
    #endregion
}
