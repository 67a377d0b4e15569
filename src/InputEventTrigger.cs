/*
 * Turns touches into IObjEvent callbacks, and MouseTap2D and MouseTap3D do the same for the left
 * mouse button. InputUpdate is the entry point called from outside: it drops input over UI
 * colliders, then hit-tests the background camera and, when it is active, the upper screen camera.
 * Hits on allowed layers are sent by phase to ButtonDown, ButtonMove, ButtonUp or ButtonStay, and
 * misses go to ButtonMoved. These handlers share pre_downevent, pre_dragevent and isdrag to track
 * which object a finger pressed or is dragging across. Init must run first, because it fetches the
 * cameras used by every hit test.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using EscapeSystem;
using System.Collections.Generic;

public class InputEventTrigger : MonoBehaviour {
    public enum TapEffectTiming {
        Down,
        Release,
    }

    public enum TapEffectActive {
        OFF,
        ON,
    }

    [SerializeField]
    private LayerMask bgobjlayers;
    [SerializeField]
    private LayerMask eventlayers;
    [SerializeField]
    private LayerMask upobjlayers;
    [SerializeField]
    private TapEffectActive tapeffectactive;
    [SerializeField]
    private TapEffectTiming tapeffecttiming;
    [SerializeField]
    private GameObject tapprefab;

    private BaseGameManager manager;
    private IObjEvent pre_dragevent;
    private BgCamera bgcamera;
    private UpCamera upcamera;
    private Camera ui_camera;
    private bool istapdown;
    private bool istapup;
    private bool isdrag;
    private IObjEvent pre_downevent;
    /// <summary>
    /// タップした場所をtransform.positionで取得できます．
    /// </summary>
    public static Vector3 BgTapPoint { get; private set; }
    /// <summary>
    /// Holds the world point of the last touch processed through the upper camera, as BgTapPoint
    /// does for the background camera.
    /// </summary>
    public static Vector3 UpTapPoint { get; private set; }
    /// <summary>
    /// Set by IsUIObject from the first touch only.
    /// </summary>
    public static Vector3 UITapPoint { get; private set; }
    /// <summary> 是非タップ制限解除. </summary>
    public static bool IsEvent { get; set; }
    /// <summary>
    /// 初期化処理.
    /// </summary>
    /// <param name="_manager"> ステージ管理. </param>
    public void Init(BaseGameManager _manager) {
        // IsEvent is static and shared by every instance, so each Init turns event-only mode off.
        this.manager = _manager;
        istapdown = false;
        istapup = false;
        bgcamera = manager.GetCameraCon.GetBgCamera;
        upcamera = manager.GetCameraCon.GetUpCamera;
        ui_camera = manager.GetUIManager.GetUICamera.cachedCamera;
        // The pool is added on demand, and only when tap effects are on.
        if (tapeffectactive == TapEffectActive.ON) {
            if (this.gameObject.GetComponent<ObjectPool>() == null) {
                this.gameObject.AddComponent<ObjectPool>();
            }
            ObjectPool.PoolCheck();
        }
        IsEvent = false;
    }

    /// <summary>
    /// 入力処理.(外部からの呼出用)
    /// </summary>
    public void InputUpdate() {
        UpdateButton();
    }

    public void TapEffect(TapEffectTiming timing, Vector3 tappoint) {
        // Spawns only when effects are on, the timing matches the caller's and a prefab is set.
        // The pooled object keeps its own z, so only x and y follow tappoint.
        if (tapeffectactive == TapEffectActive.ON && tapeffecttiming == timing && tapprefab != null) {
            var obj = ObjectPool.GetGameObject(tapprefab).transform;
            tappoint.z = obj.position.z;
            obj.position = tappoint;
        }
    }

	public bool IsUIObject() {
        // No touches means not over UI. Only the first touch is converted, since the loop breaks
        // after one pass, and the result is tested against any 2D collider on the layer named
        // "UI".
        var touch_count = UnityEngine.Input.touches.Length;
        if (touch_count == 0) {
            return false;
        }

        for (int i = 0; i < touch_count; i++) {
            var touch = UnityEngine.Input.GetTouch(i);
            var wp = ui_camera.ScreenToWorldPoint(touch.position);
            UITapPoint = wp;
            break;
        }

        var collider = Physics2D.OverlapPoint(UITapPoint);
        if (collider != null) {
            return (LayerMask.LayerToName(collider.gameObject.layer) == "UI");
        }
        return false;
    }

    /// <summary>
    /// ボタン入力.
    /// </summary>
    void UpdateButton() {

		// A touch on a UI collider blocks both scene hit tests for this call.
		if (IsUIObject()) {
			return;
		}

        DeviceTapBg();
        DeviceTapUp();
    }

    /// <summary>
    /// 端末のタップ処理
    /// </summary>
    void DeviceTapBg() {

        // In event mode the background lock is ignored and eventlayers are passed. Otherwise a
        // locked background drops every touch, and bgobjlayers are used.
        if (IsEvent) {
            var count = UnityEngine.Input.touches.Length;
            if (count == 0) {
                return;
            }
            for (int i = 0; i < count; i++) {
                var touch = UnityEngine.Input.GetTouch(i);
                var wp = bgcamera.ScreenToWorldPoint(touch.position);
                BgTapPoint = wp;
                DeviceTap2D(BgTapPoint, touch, eventlayers);
            }
        }
		else {
            if (manager.GetBgObj.IsColl) {
                return;
            }
            var count = UnityEngine.Input.touches.Length;
            if (count == 0) {
                return;
            }
            for (int i = 0; i < count; i++) {
                var touch = UnityEngine.Input.GetTouch(i);
                var wp = bgcamera.ScreenToWorldPoint(touch.position);
                BgTapPoint = wp;
                DeviceTap2D(BgTapPoint, touch, bgobjlayers);
            }
        }
    }

    /// <summary>
    /// 端末のタップ処理
    /// </summary>
    void DeviceTapUp() {
        // Skipped while the upper camera is inactive or its screen is locked.
        if (!upcamera.IsActive || manager.GetUpScreen.IsColl) {
            return;
        }

        var count = UnityEngine.Input.touches.Length;
        if (count == 0) {
            return;
        }

        for (int i = 0; i < count; ++i) {
            var touch = UnityEngine.Input.GetTouch(i);
            var wp = upcamera.ScreenToWorldPoint(touch.position);
			UpTapPoint = wp;
            // A 3D upper camera uses a physics ray through the touch, and a 2D one uses the world
            // point with upobjlayers.
            if (upcamera.cameratype == UpCamera.CameraType.Camera3D) {
                DeviceTap3D(touch);
            }
            else {
                DeviceTap2D(UpTapPoint, touch, upobjlayers);
            }
        }
    }

    /// <summary>
	/// マウスのタップ処理.
	/// </summary>
	/// <param name="point"> canberaからの位置. </param>
	/// <param name="hitedlayer"> 出現させたくないもの（レイヤー）</param>
    void MouseTap2D(Vector2 point, LayerMask hitedlayer) {
        var collider = Physics2D.OverlapPoint(point);
        if (collider != null) {
            // Once a collider is known to overlap the point, the ray from that point supplies the
            // hit transform.
            var hit = Physics2D.Raycast(origin: point,
                                        direction: -Vector2.up,
                                        distance: Mathf.Infinity);

            var hitobj = hit.collider.gameObject;
            // The hit layer becomes a single bit for the mask test; for example, layer 8 gives
            // 256, which matches any mask that includes layer 8. In event mode, eventlayers are
            // accepted as well.
            var hitedbit = 1 << hitobj.layer;
            if (hitedlayer.value.HasFlag(hitedbit) || 
                (IsEvent && eventlayers.value.HasFlag(hitedbit))) {
                // Press is checked before hold and release, so on the frame the button goes down
                // only ButtonDown runs. While the button is held, ButtonStay runs before
                // ButtonMove.
                if (Input.GetMouseButtonDown(0)) {
                    ButtonDown(hit.transform, point);
                }
                else if (Input.GetMouseButton(0)) {
                    ButtonStay();
                    ButtonMove(hit.transform);
                }
                else if (Input.GetMouseButtonUp(0)) {
                    ButtonUp(hit.transform, point);
                }
            }
            else {
                // Both a miss and a hit on a layer that is not accepted end any drag in progress.
                ButtonMoved();
            }
        }
        else {
            ButtonMoved();
        }
    }

    void MouseTap3D(Vector3 point) {
        RaycastHit hit;
        var ray = upcamera.ScreenPointToRay(point);
        // Casts from the upper camera through the screen point, and only upobjlayers count here.
        var hitedobj = Physics.Raycast(ray, out hit, Mathf.Infinity);
        if (hitedobj) {
            var hitobj = hit.transform.gameObject;
            var hitedbit = 1 << hitobj.layer;
            if (upobjlayers.value.HasFlag(hitedbit)) {
                if (Input.GetMouseButtonDown(0)) {
                    ButtonDown(hit.transform, point);
                }
                else if (Input.GetMouseButton(0)) {
                    ButtonStay();
                    ButtonMove(hit.transform);
                }
                else if (Input.GetMouseButtonUp(0)) {
                    ButtonUp(hit.transform, point);
                }
            }
            else {
                ButtonMoved();
            }
        }
        else {
            ButtonMoved();
        }
    }

    void DeviceTap2D(Vector3 point, Touch touch, LayerMask hitedlayer) {

        var collider = Physics2D.OverlapPoint(point);
        if (collider != null) {
            var hit = Physics2D.Raycast(origin: point,
                                        direction: -Vector2.up,
                                        distance: Mathf.Infinity);

            var hitobj = hit.collider.gameObject;
            var hitedbit = 1 << hitobj.layer;
            if (hitedlayer.value.HasFlag(hitedbit) ||
                (IsEvent && eventlayers.value.HasFlag(hitedbit))) {
                    // Began, Moved, Ended and Stationary map to down, move, up and stay. Any other
                    // phase, such as Canceled, does nothing.
                    if (touch.phase == TouchPhase.Began) {
                        ButtonDown(hit.transform, touch.position);
                    }
                    else if (touch.phase == TouchPhase.Moved) {
                        ButtonMove(hit.transform);
                    }
                    else if (touch.phase == TouchPhase.Ended) {
                        ButtonUp(hit.transform, touch.position);
                    }
                    else if (touch.phase == TouchPhase.Stationary) {
                        ButtonStay();
                    }
            }
            else {
                ButtonMoved();
            }
        }
        else {
            ButtonMoved();
        }
    }

    void DeviceTap3D(Touch touch) {
        RaycastHit hit;
        var ray = upcamera.ScreenPointToRay(touch.position);
        var hitedobj = Physics.Raycast(ray, out hit, Mathf.Infinity);
        if (hitedobj) {
            var hitobj = hit.transform.gameObject;
            var hitedbit = 1 << hitobj.layer;
            if (upobjlayers.value.HasFlag(hitedbit)) {
                if (touch.phase == TouchPhase.Began) {
                    ButtonDown(hit.transform, touch.position);
                }
                else if (touch.phase == TouchPhase.Moved) {
                    ButtonMove(hit.transform);
                }
                else if (touch.phase == TouchPhase.Ended) {
                    ButtonUp(hit.transform, touch.position);
                }
                else if (touch.phase == TouchPhase.Stationary) { 
                    ButtonStay();
                }
            }
            else {
                ButtonMoved();
            }
        }
        else {
            ButtonMoved();
        }
    }

    /// <summary>
	/// クリック時のボタンイベント生成.
	/// </summary>
	/// <param name="other"> クリックした当たり判定. </param>
    void ButtonDown(Transform other, Vector3 touchpos) {
        // A door press sets istapdown, which drops further presses until IDownDetection clears it
        // one frame later. This way several touches, or both screens, in one frame open a door
        // only once.
        if (istapdown) {
            return;
        }
        TapEffect(TapEffectTiming.Down, touchpos);
        var e = other.gameObject.GetComponent<IObjEvent>();
        if (e != null) {
            // Recorded even when the object refuses presses, so ButtonStay can still reach it.
            pre_downevent = e;
            if (e.IsButtonDown) {
                if (e.type == ObjectType.Door) {
                    istapdown = true;
                }
                e.ButtonDown();
            }
        }
        if (istapdown) {
            StartCoroutine(IDownDetection());
        }
    }

    IEnumerator IDownDetection() {
        yield return null; // 念のため
        istapdown = false;
    }

	/// <summary>
	/// クリック終了時イベント.
	/// </summary>
	/// <param name="other"> タップした位置にある当たり判定.</param>
    void ButtonUp(Transform other, Vector3 touchpos) {
        // istapup works as istapdown does, allowing one door release per frame.
        if (istapup) {
            return;
        }
        TapEffect(TapEffectTiming.Release, touchpos);
        // Any release ends the drag and forgets both tracked objects before the target is
        // notified.
        isdrag = false;
        pre_dragevent = null;
        pre_downevent = null;
        var e = other.gameObject.GetComponent<IObjEvent>();
        if (e != null) {
            if (e.IsButtonUp) {
                if (e.type == ObjectType.Door) {
                    istapup = true;
                }
                e.ButtonUp();
            }
        }

        if (istapup) {
            StartCoroutine(IUpDetection());
        }
    }

    IEnumerator IUpDetection() {
        yield return null; // 念のため.
        istapup = false;
    }

    /// <summary>
    /// ドラッグイベント.
    /// </summary>
    /// <param name="other"></param>
    void ButtonMove(Transform other) {
        var e = other.gameObject.GetComponent<IObjEvent>();
        if (e != null) {
            // Dragging onto a different object first sends ButtonMoved to the object being left,
            // then tracks the new one.
            if (pre_dragevent == null) {
                pre_dragevent = e;
            }
            else if (pre_dragevent != e) {
                pre_dragevent.ButtonMoved();
                pre_dragevent = e;
            }
            isdrag = true;
            e.ButtonMove();
        }
    }

    /// <summary>
    /// 指離したときのイベント(ボタンイベントでない限りはこっちに来る)
    /// </summary>
    void ButtonMoved() {
        // Acts only during a drag: the dragged object gets ButtonMoved, and all tracking is reset.
        if (isdrag && pre_dragevent != null) {
            isdrag = false;
            pre_dragevent.ButtonMoved();
            pre_dragevent = null;
            pre_downevent = null;
        }
    }

    /// <summary>
    /// 圧下した後のスライドイベント.
    /// </summary>
    void ButtonStay() {
        // A held finger that has not dragged notifies the pressed object, and once dragging it
        // notifies the dragged object.
        if (!isdrag && pre_downevent != null) {
            pre_downevent.ButtonStay();
        }
        else if (isdrag && pre_dragevent != null) {
            pre_dragevent.ButtonStay();
        }
    }
}
