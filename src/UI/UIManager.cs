/*
 * Acts as the root of the UI hierarchy. Awake caches the camera, toolbar, menu and stage-clear
 * components found below it. Init, given the game manager, initializes every IUIObject underneath,
 * inactive ones included. It then wires the toolbar and menu buttons to manager and stage-clear
 * handlers.
 */
using UnityEngine;

using GameExtention;
using System.Linq;
using System.Collections.Generic;




namespace UI
{
    public class UIManager : MonoBehaviour
    {
        [SerializeField]
        private Transform upobj_parent;

        // FPS表示切り替え
        [SerializeField]
        private bool isfps;


        #region プロパティ
        public Transform GetUpobjParent
        {
            get
            {
                return upobj_parent;
            }
        }

        public UICamera GetUICamera
        {
            get;
            private set;
        }

        public UIToolBar ToolBar
        {
            get;
            private set;
        }

        public UIMenu GetMenu
        {
            get;
            private set;
        }

        public UIStageClear GetStageClear
        {
            get;
            private set;
        }

        #endregion


        private void Awake()
        {
            // GetComponentInChildren also checks this object but by default skips inactive
            // children, so a component on an inactive child stays null here.
            if (GetUICamera == null)
            {
                GetUICamera = transform.GetComponentInChildren<UICamera>();
            }

            if(ToolBar == null)
            {
                ToolBar = transform.GetComponentInChildren<UIToolBar>();
            }

            if(GetMenu == null)
            {
                GetMenu = transform.GetComponentInChildren<UIMenu>();
            }

            if(GetStageClear == null)
            {
                GetStageClear = transform.GetComponentInChildren<UIStageClear>();
            }
        }


        public void Init(BaseGameManager manager)
        {
            // Passing true includes inactive children, unlike the lookups in Awake.
            List<IUIObject> uiobjs = GetComponentsInChildren<IUIObject>(true).ToList();

            uiobjs.ForEach(item => { item.Init(manager); });
            // Button wiring runs only after every IUIObject has had Init called.
            SetEvent(manager);
        }

        /// <summary>
        /// Both branches read GetStageClear, so it must exist whenever the toolbar or menu does.
        /// </summary>
        private void SetEvent(BaseGameManager manager)
        {
            if(ToolBar != null)
            {
                ToolBar.Bottombar.LeftArrow.SetEvent(manager.StageLeftMove);
                ToolBar.Bottombar.RightArrow.SetEvent(manager.StageRightMove);

                ToolBar.Bottombar.UpClose.SetEvent(manager.UpScreenClose);

                ToolBar.Topbar.Select.SetEvent(GetStageClear.OnSelect);
            }
            
            if(GetMenu != null)
            {
                GetMenu.SetHomeEvent(GetStageClear.OnHome);
                GetMenu.SetSelectEvent(GetStageClear.OnSelect);
                // The back button is given an action that does nothing.
                GetMenu.SetBackEvent(() => { });
                GetMenu.SetMailEvent(GetStageClear.OnMail);
            }
        }
    }
}
