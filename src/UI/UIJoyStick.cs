/*
 * Drives an on-screen virtual stick. Between JoyStickDown and JoyStickUp, and only after Init,
 * Update calls Move each frame. Move puts the knob under the pointer and clamps its offset from
 * the base to maxradius. It then divides by maxradius, so Axis lies within the unit circle before
 * JoyStickEvent receives it. Releasing or disabling recenters the knob.
 */
using UnityEngine;

namespace UI
{
    public class UIJoyStick : GameExtention.BaseObject
    {
        // ジョイスティック
        [SerializeField]
        private UIBasicSprite joystick;

        // 土台
        [SerializeField]
        private UIBasicSprite bgsprite;

        // バーチャルパッド移動量
        private Vector2 axis;

        // UIカメラ
        private Camera ui_camera;


        // 半径
        private float maxradius;


        /// <summary>
        /// Set by JoyStickDown and cleared by JoyStickUp or OnDisable; Update does nothing while it
        /// is false.
        /// </summary>
        private bool istouch = false;

        // 初期化済み
        private bool isinit = false;

        // 半径調整
        [SerializeField]
        [MyRange(0.0f,1f)]
        private float MAX_RADIUS_RATE = 0.35f;



        #region プロパティ
        public Vector2 Axis
        {
            get
            {
                return axis;
            }
            private set
            {
                axis = value;
            }
        }

        public Transform JoyStickInfo
        {
            get
            {
                return joystick.cachedTransform;
            }
        }

        public Transform JoyStickBgInfo
        {
            get
            {
                return bgsprite.cachedTransform;
            }
        }


        /// <summary>
        /// Receives the normalized Axis after every Move.
        /// </summary>
        public delegate void JoyStickEventDelegate(Vector2 axis);

        public JoyStickEventDelegate JoyStickEvent
        {
            get;
            set;
        }

        #endregion





        /// <summary>
        /// Clears touch, axis and knob position, so a re-enabled stick does not resume an old drag.
        /// </summary>
        private void OnDisable()
        {
            istouch = false;
            Axis = Vector2.zero;
            JoyStickInfo.localPosition = Vector3.zero;
        }


        // 初期化
        public void Init()
        {
            Axis = Vector2.zero;
            // Clamp radius in the base's local units; for example, a base 200 high with rate 0.35
            // gives 70.
            maxradius = bgsprite.height * MAX_RADIUS_RATE;
            ui_camera = UICamera.mainCamera;
            isinit = true;
            // IsActive comes from the base class; Init leaves the stick hidden.
            if (IsActive)
            {
                IsActive = false;
            }
        }

        // 本体
        private void Update()
        {
            // The isinit check keeps Move from running before maxradius and ui_camera are set.
            if (!istouch || !isinit)
            {
                return;
            }
            DisplayConfirmation();
            Move();
        }


        // 押された時呼ばれる
        public void JoyStickDown()
        {
            istouch = true;
        }

        // 押し終わったときに呼ばれる
        public void JoyStickUp()
        {
            istouch = false;
            JoyStickInfo.localPosition = Vector3.zero;
        }


        // 可視化
        private void DisplayConfirmation()
        {

        }


        // 移動
        private void Move()
        {
            // Nothing moves while the base is inactive, so Axis keeps its last value.
            if (!bgsprite.cachedGameObject.activeSelf)
            {
                return;
            }

            // マウスポジションをワールド座標へ変換
            Vector3 mouse_position = ui_camera.ScreenToWorldPoint(Input.mousePosition);


            // 移動
            // 土台の子オブジェクトにしてます
            JoyStickInfo.position = mouse_position;

            // ローカル座標での移動距離
            float radius = Vector3.Distance(Vector3.zero, JoyStickInfo.localPosition);


            // 半径
            // 範囲内かどうか
            if (radius > maxradius)
            {
                // 角度を算出
                float randian = CalcRadian(Vector3.zero, JoyStickInfo.localPosition);

                // コントローラーの半径
                Vector3 position = Vector3.zero;

                // ベクトル
                position.x = maxradius * Mathf.Cos(randian);
                // Outside the circle the knob is placed on the rim at the same angle, keeping
                // direction but limiting length.
                position.y = maxradius * Mathf.Sin(randian);

                // コントローラー座標
                JoyStickInfo.localPosition = position;
            }


            // キャラクターへの移動量
            Vector3 move_distance = JoyStickInfo.localPosition;
            // Dividing by maxradius maps the clamped offset into -1..1. With maxradius 70, a
            // pointer at local (100, 0) is clamped to (70, 0) and gives Axis (1, 0), while (35, 0)
            // gives (0.5, 0).
            move_distance.x /= maxradius;
            move_distance.y /= maxradius;
            // Assigning the Vector3 to the Vector2 Axis drops the z component.
            Axis = move_distance;

            // 移動イベントの実行
            if(JoyStickEvent != null)
            {
                JoyStickEvent(Axis);
            }
        }


        // fromの位置からみたtoの角度
        private float CalcRadian(Vector3 from, Vector3 to)
        {
            // Atan2 returns radians from -π to π measured from the positive x axis, so every
            // quadrant gets the right angle.
            float x = to.x - from.x;
            float y = to.y - from.y;
            float radian = Mathf.Atan2(y, x);

            return radian;
        }
    }
}
