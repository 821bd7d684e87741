/*
 * Switches the adventure UI controls between modes. SetModes records the mode and sets the skip
 * and auto toggles' on state and interactability. It also sets the interaction and raycast flags
 * on the system button group and the raycast flag on the lock panel. Component references are
 * found by child path in SetControlComponents, which runs from Start and from
 * ResetControlComponents after the fields are cleared.
 */
using UnityEngine;

using DG.Tweening;

using CoreSystem;

using UnityEngine.UI;
using UnityEngine.EventSystems;

using LitJson;

namespace AvgSystem {
    public class AvgCanvasUIHandler : ComponentsControlBase {
		public CoreSystem.coreToggleExpander SkipButton;
		public CoreSystem.coreToggleExpander AutoButton;
        private GameObject SkipMarkImage;
        private GameObject AutoMarkImage;
        [SerializeField]
        private CanvasGroup m_ControlButtons;
        [SerializeField]
        private CanvasGroup m_SystemButtons;
        [SerializeField]
        private CanvasGroup m_Lockpanel;
        /// <summary>
        /// Each value picks one fixed combination of toggle and panel flags in SetModes.
        /// </summary>
        public enum ModeType {
            Text,
            Skip,
            Auto,
            Select,
            Wait,
            None,
        };
        public ModeType mode;

        public void selectReset() {
        }
        override public void ResetControlComponents() {
            SkipButton = null;
            AutoButton = null;
            SkipMarkImage = null;
            AutoMarkImage = null;
            m_ControlButtons = null;
            m_SystemButtons = null;
            m_Lockpanel = null;
            SetControlComponents();
        }
        override public void SetControlComponents() {
            SkipButton = CheckComponents<CoreSystem.coreToggleExpander>( SkipButton, "ControlButton/SkipToggle" );
            AutoButton = CheckComponents<CoreSystem.coreToggleExpander>( AutoButton, "ControlButton/AutoToggle" );
            SkipMarkImage = CheckGameObjects( SkipMarkImage, "SkipMarkImage" );
            AutoMarkImage = CheckGameObjects( AutoMarkImage, "AutoMarkImage" );
            m_ControlButtons = CheckComponents<CanvasGroup>( m_ControlButtons, "ControlButton" );
            m_SystemButtons = CheckComponents<CanvasGroup>( m_SystemButtons, "SystemButton" );
            m_Lockpanel = CheckComponents<CanvasGroup>( m_Lockpanel, "LockPanel" );
        }
        void Start() {
            SetControlComponents();
        }
        void Update() {
        }
        public void SetModes( ModeType m ) {
            mode = m;

            // Skip leaves SkipButton.interactable unchanged and Auto leaves
            // AutoButton.interactable unchanged. The active toggle therefore keeps whatever state
            // it had before; it is true, for example, when entered from Wait.
            switch( mode ) {
                    #region set modes
                // Turns everything off, including raycast blocking on the lock panel.
                case ModeType.None:
                    SkipButton.isOn = false;
                    AutoButton.isOn = false;
                    SkipButton.interactable = false;
                    AutoButton.interactable = false;
                    m_SystemButtons.interactable = false;
                    m_SystemButtons.blocksRaycasts = false;
                    m_Lockpanel.blocksRaycasts = false;
                    break;
                // Toggles and system buttons are locked while the lock panel blocks raycasts.
                case ModeType.Text:
                    SkipButton.isOn = false;
                    AutoButton.isOn = false;
                    SkipButton.interactable = false;
                    AutoButton.interactable = false;
                    m_SystemButtons.interactable = false;
                    m_SystemButtons.blocksRaycasts = false;
                    m_Lockpanel.blocksRaycasts = true;
                    break;
                // This is the only mode in which both toggles and the system buttons are
                // interactable at the same time.
                case ModeType.Wait:
                    SkipButton.isOn = false;
                    AutoButton.isOn = false;
                    SkipButton.interactable = true;
                    AutoButton.interactable = true;
                    m_SystemButtons.interactable = true;
                    m_SystemButtons.blocksRaycasts = true;
                    m_Lockpanel.blocksRaycasts = true;
                    break;
                case ModeType.Skip:
                    SkipButton.isOn = true;
                    AutoButton.isOn = false;
                    AutoButton.interactable = false;
                    m_SystemButtons.interactable = false;
                    m_SystemButtons.blocksRaycasts = false;
                    m_Lockpanel.blocksRaycasts = true;
                    break;
                case ModeType.Auto:
                    SkipButton.isOn = false;
                    SkipButton.interactable = false;
                    AutoButton.isOn = true;
                    m_SystemButtons.interactable = false;
                    m_SystemButtons.blocksRaycasts = false;
                    m_Lockpanel.blocksRaycasts = true;
                    break;
                // The lock panel lets raycasts through, as in None, while the system buttons
                // remain usable.
                case ModeType.Select:
                    SkipButton.isOn = false;
                    AutoButton.isOn = false;
                    SkipButton.interactable = false;
                    AutoButton.interactable = false;
                    m_SystemButtons.interactable = true;
                    m_SystemButtons.blocksRaycasts = true;
                    m_Lockpanel.blocksRaycasts = false;
                    break;
                    #endregion
            }
        }
    }
}
