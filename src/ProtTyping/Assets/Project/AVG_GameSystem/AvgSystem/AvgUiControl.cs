/*
 * Front end for the adventure UI canvas. It resolves and caches its child UI pieces (the fixed
 * image and effect layers, the message window, the mode UI, the log and the choice handler) plus
 * the AvgDataControl on avgPlayer, and exposes them through getters. Window show and hide requests
 * only take effect while the data control is in clickWaits. The wait methods keep the UI mode and
 * the window's click mark in step. Left clicks are forwarded to AvgDataControl unless the UI mode
 * is None, and right clicks hide the window instead.
 */
using UnityEngine;

using UnityEngine.UI;	

namespace AvgSystem {
    public class AvgUiControl : ComponentsControlBase {
        [SerializeField]
        Image m_CanvasFixImage;
		[SerializeField]
		AvgWindowHandler m_CanvasWindow;
        [SerializeField]
        Image m_CanvasFixEffect;

        [SerializeField]
        AvgCanvasUIHandler m_CanvasUi;

		[SerializeField]
		SaveLoadControl m_SaveLoadHandler;
        [SerializeField]
        AvgCanvasLogControl m_AvgCanvasLogHandler;






        [SerializeField]
        AvgDataControl m_avgDataControlHandler;








        [SerializeField]
        Image m_autoBar;

        [SerializeField]
        AvgCanvasSelectHandler m_CanvasSelect;


        public AvgWindowHandler CanvasWindow{
			get { return m_CanvasWindow; }
		}

		public Image CanvasFixImage {
			get { return m_CanvasFixImage; }
		}

        public Image CanvasFixEffect
        {
            get { return m_CanvasFixEffect; }
        }

        public AvgCanvasUIHandler CanvasUi {
			get { return m_CanvasUi; }
		}
			
		public SaveLoadControl SaveLoadHandler {
			get { return m_SaveLoadHandler; }
		}

        public AvgCanvasLogControl AvgCanvasLogHandler
        {
            get { return m_AvgCanvasLogHandler; }
        }


        public AvgDataControl avgDataControlHandler
        {
            get { return m_avgDataControlHandler; }
        }

        /// <summary>
        /// Reads and writes the auto-progress bar fill only while that Image is enabled. When it is
        /// disabled, get returns 0 and set is ignored.
        /// </summary>
        public float autoBarFillAmount
        {
            get
            {
                if (m_autoBar.enabled)
                {
                    return m_autoBar.fillAmount;
                }
                else
                {
                    return 0f;
                }
            }

            set
            {
                if (m_autoBar.enabled)
                {
                    m_autoBar.fillAmount = value;
                }

            }

        }
        public AvgCanvasSelectHandler CanvasSelect
        {
            get { return m_CanvasSelect; }
        }



        // Use this for initialization
        void Start()
        {
            // Resolves the cached references at startup; the getters and window methods below
            // dereference them without null checks.
            SetControlComponents();

        }
		
		// Update is called once per frame
		void Update () {
			
		}



        /// <summary>
        /// Nulls the cached references before SetControlComponents, so each one is resolved again
        /// rather than passed in with its old value. m_SaveLoadHandler and m_autoBar are neither
        /// cleared nor looked up.
        /// </summary>
        public override void ResetControlComponents()
        {
            m_CanvasFixImage = null;
            m_CanvasWindow = null;
            m_CanvasFixEffect = null;
            m_CanvasUi = null;
            m_AvgCanvasLogHandler = null;
            m_CanvasSelect = null;

            m_avgDataControlHandler = null;
            SetControlComponents();
        }
        public override void SetControlComponents()
        {
            m_CanvasFixImage = CheckComponents<Image>(m_CanvasFixImage, "FixImage");
            m_CanvasWindow = CheckComponents<AvgWindowHandler>(m_CanvasWindow, "WindowHandler");
            m_CanvasFixEffect = CheckComponents<Image>(m_CanvasFixEffect, "FixEffect");

            m_CanvasUi = CheckComponents<AvgCanvasUIHandler>(m_CanvasUi, "CanvasUIHandler");
            m_AvgCanvasLogHandler = CheckComponents<AvgCanvasLogControl>(m_AvgCanvasLogHandler, "CanvasLogControl");
            m_CanvasSelect = CheckComponents<AvgCanvasSelectHandler>(m_CanvasSelect, "SelectHandler");
            // Unlike the others, the data control is found through CheckHierarchy under the name
            // avgPlayer, the same object AvgOptionDataSet.SetValueEnable searches for.
            m_avgDataControlHandler = CheckHierarchy<AvgDataControl>(m_avgDataControlHandler, "avgPlayer");
        }

        /// <summary>
        /// Sets isShow and switches the window and the mode UI objects together, which is the state
        /// windowShowHide reads to decide the next toggle.
        /// </summary>
        public void windowShow()
        {
            isShow = true;
            m_CanvasWindow.gameObject.SetActive(true);
            m_CanvasUi.gameObject.SetActive(true);
        }
        public void windowHide()
        {
            isShow = false;
            m_CanvasWindow.gameObject.SetActive(false);
            m_CanvasUi.gameObject.SetActive(false);
        }



        public void OnWindowShow()
        {
            // Requests are ignored in every stage status other than clickWaits.
            if (avgDataControlHandler.stageStatus != AvgDataControl.StageStatus.clickWaits)
            {
                return;
            }
            windowShow();
        }

        public void OnWindowHide()
        {
            if (avgDataControlHandler.stageStatus != AvgDataControl.StageStatus.clickWaits)
            {
                return;
            }
            windowHide();
        }




        public void windowShowHide()
        {
            if (avgDataControlHandler.stageStatus != AvgDataControl.StageStatus.clickWaits)
            {
                return;
            }

            // Toggles on isShow, which only windowShow and windowHide update.
            if (!isShow)
            {
                windowShow();
            }else
            {
                windowHide();
            }
            
        }

        /// <summary>
        /// Tints the window background white with the given alpha, with the same effect as
        /// AvgWindowHandler.SetWindowAlpha.
        /// </summary>
        public void SetWindowAlpha(float al)
        {
            m_CanvasWindow.CanvasWindowImage.color = new Color(1f, 1f, 1f, al);
        }

        

        /// <summary>
        /// Each wait method pairs a UI mode with the click mark. Wait and Select show the mark;
        /// Skip, Auto, None and Text hide it.
        /// </summary>
        public void onClickWait()
        {
            m_CanvasUi.SetModes(AvgCanvasUIHandler.ModeType.Wait);
            m_CanvasWindow.markImage.enabled = true;
        }
        public void onClickSelectWait()
        {
            m_CanvasUi.SetModes(AvgCanvasUIHandler.ModeType.Select);
            m_CanvasWindow.markImage.enabled = true;

        }
        public void onClickSkipWait()
        {
            m_CanvasUi.SetModes(AvgCanvasUIHandler.ModeType.Skip);
            m_CanvasWindow.markImage.enabled = false;
        }
        public void onClickAutoWait()
        {
            m_CanvasUi.SetModes(AvgCanvasUIHandler.ModeType.Auto);
            m_CanvasWindow.markImage.enabled = false;
        }

        public void NoneWaits()
        {
            m_CanvasUi.SetModes(AvgCanvasUIHandler.ModeType.None);
            m_CanvasWindow.markImage.enabled = false;
        }
        public void onClickTextWait()
        {
            m_CanvasUi.SetModes(AvgCanvasUIHandler.ModeType.Text);
            m_CanvasWindow.markImage.enabled = false;
        }



        public void onClick(CoreSystem.coreButtonEventData ev)
        {

            Debug.Log("onClick");
            // Clicks do nothing while the UI mode is None. Otherwise the right button deactivates
            // the window and mode UI, and any other button advances through
            // AvgDataControl.onClick.
            if (m_CanvasUi.mode != AvgCanvasUIHandler.ModeType.None)
            {
                if(ev.eventData.button== UnityEngine.EventSystems.PointerEventData.InputButton.Right)
                {
                    m_CanvasWindow.gameObject.SetActive(false);
                    m_CanvasUi.gameObject.SetActive(false);
                }
                else
                {
                    avgDataControlHandler.onClick();                    
                }


            }
        }

        /// <summary>
        /// Skip and auto requests are forwarded to the data control without the clickWaits check
        /// used by the window methods.
        /// </summary>
        public void onSkipMode()
        {
            avgDataControlHandler.onSkipMode();
        }

        public void onAutoMode()
        {
            avgDataControlHandler.onAutoMode();
        }




        /// <summary>
        /// Returns both fixed image layers to a hidden, sprite-less and untransformed state
        /// (origin, unit scale, no rotation), then clears the message window and resets the
        /// choices.
        /// </summary>
        public void SetClear()
        {
            m_CanvasFixImage.enabled = false;
            m_CanvasFixImage.sprite = null;
            m_CanvasFixImage.transform.localPosition = Vector3.zero;
            m_CanvasFixImage.transform.localScale = Vector3.one;
            m_CanvasFixImage.transform.localEulerAngles = Vector3.zero;

            m_CanvasFixEffect.enabled = false;
            m_CanvasFixEffect.sprite = null;
            m_CanvasFixEffect.transform.localPosition = Vector3.zero;
            m_CanvasFixEffect.transform.localScale = Vector3.one;
            m_CanvasFixEffect.transform.localEulerAngles = Vector3.zero;

            m_CanvasWindow.SetClear();
            m_CanvasSelect.selectReset();
        }
    }
}
