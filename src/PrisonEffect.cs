/*
 * Shows the current stage number as two digit sprites and plays a chain animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PrisonEffect : MonoBehaviour {
    [SerializeField] private Animation chains;
    [SerializeField] private List<Image> stageid;
    [SerializeField] private List<Sprite> numbers;

    private bool ischainfinish;

    public void Init() {
        // The scene ID is padded to two digits; for example, 7 gives "07", so one = 7 goes to
        // stageid[0] and ten = 0 goes to stageid[1]. numbers must be indexed by digit 0 to 9.
        var id = SceneMerge.GetActiveSceneID().ToString("d2");
        int one = 0;
        int ten = 0;

        int.TryParse(id[1].ToString(), out one);
        int.TryParse(id[0].ToString(), out ten);
        stageid[0].sprite = numbers[one];
        stageid[1].sprite = numbers[ten];
    }

    /// <summary>
    /// Returns the coroutine so callers can wait while the loading text fades out over 0.1 seconds
    /// and the chains play and are hidden.
    /// </summary>
    public Coroutine AnimaEffect() {
        chains.gameObject.SetActive(true);
        return StartCoroutine(IAnimaEffect());
    }

    /// <summary>
    /// 表示が完了するとイベントが起動するイベント.
    /// </summary>
    public void ChainAnimaFinish() {
        ischainfinish = true;
    }
    
    private IEnumerator IAnimaEffect() {
        yield return CameraFade.ILoadingTextFadeOut(0.1f);
        chains.Play();
        yield return new WaitWhile(() => chains.isPlaying);
        chains.gameObject.SetActive(false);
        yield return null;
    }
}
