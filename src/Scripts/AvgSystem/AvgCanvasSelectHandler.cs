/*
 * Displays up to seven choice buttons and reports the chosen index to an AvgDataControl. Callers
 * clear the slots with selectReset, fill entries with selectSet, then call selectShow(true). The
 * enabled flag on each Text marks which slots are in use and drives both the show and hide
 * animations. A click goes through onSelected, which stores the index and runs selectHide. When
 * the chosen button's shrink tween ends, selectHideEnd forwards the index and clears it.
 */
using UnityEngine;

using DG.Tweening;

using CoreSystem;

using UnityEngine.UI;
using UnityEngine.EventSystems;

using LitJson;

namespace AvgSystem {
    public class AvgCanvasSelectHandler : ComponentsControlBase {
        [SerializeField]
        private AvgDataControl m_avgDataControlHandler = null;
        public AvgDataControl avgDataControlHandler {
            get { return m_avgDataControlHandler; }
        }

        /// <summary>
        /// Every loop in this class hard-codes 7, so both arrays must hold at least 7 elements.
        /// </summary>
        public GameObject[] selectButton = new GameObject[7];
        public Text[] selectText = new Text[7];
        /// <summary>
        /// -1 means no choice is pending.
        /// </summary>
        private int selectNum = -1;

        void Awake() {
        }
        override public void ResetControlComponents() {
            for( int i = 0; i < 7; i++ ) {
                selectButton[i] = null;
                selectText[i] = null;
            }
            m_avgDataControlHandler = null;
            SetControlComponents();
        }
        override public void SetControlComponents() {
            for( int i = 0; i < 7; i++ ) {
                // The child objects are expected to be named selectButton0 through selectButton6,
                // each with a Text child.
                selectButton[i] = CheckGameObjects( selectButton[i], "selectButton" + i );
                selectText[i] = CheckComponents<Text>( selectText[i], "selectButton" + i + "/Text" );
            }
            m_avgDataControlHandler = CheckHierarchy<AvgDataControl>( m_avgDataControlHandler, "avgPlayer" );
        }
        void Start() {
        }
        void Update() {
        }
        public void selectReset() {
            for( int i = 0; i < 7; i++ ) {
                selectText[i].text = string.Empty;
                selectText[i].enabled = false;
                selectButton[i].SetActive( false );
            }
        }
        /// <summary>
        /// Enabling the Text is what marks slot j as used. The button itself stays inactive until
        /// selectShow(true). j is not range-checked.
        /// </summary>
        public void selectSet( int j, string tx ) {
            selectText[j].enabled = true;
            selectText[j].text = tx;
        }
        public void selectShow( bool en ) {
            if( en ) {
                GetComponent<Image>().color = new Color( 0, 0, 0, 0 );
                GetComponent<Image>().DOFade( 0.5f, 0.5f ).SetEase( Ease.Linear );
                transform.localPosition = new Vector3( 0, 0, 0 );
                // j staggers the grow-in of the used buttons: the first starts at 0 s, the second
                // at 0.1 s, the third at 0.2 s. Each grows from x scale 0.
                float j = 0;
                for( int i = 0; i < 7; i++ ) {
                    if( selectText[i].enabled ) {
                        selectButton[i].SetActive( true );
                        selectButton[i].transform.localScale = new Vector3( 0, 1, 1 );
                        selectButton[i].transform.DOScale( 1, 0.3f ).SetDelay( j ).SetEase( Ease.OutCubic );
                        j = j + 0.1f;
                    }
                }
            } else {
                // Hiding this way moves the panel to y 720 and deactivates all buttons at once,
                // with no tween.
                transform.localPosition = new Vector3( 0, 720, 0 );
                for( int i = 0; i < 7; i++ ) {
                    selectButton[i].SetActive( false );
                }
            }
        }
        public void onSelected( int n ) {
            selectNum = n;
            selectHide( selectNum );
        }
        /// <summary>
        /// Unchosen buttons shrink immediately, while the chosen one shrinks after a 0.5 s delay.
        /// Only that delayed tween has an OnComplete, so selectHideEnd runs only when en matches an
        /// enabled slot.
        /// </summary>
        public void selectHide( int en ) {
            GetComponent<Image>().DOFade( 0.0f, 0.5f ).SetEase( Ease.Linear );
            for( int i = 0; i < 7; i++ ) {
                if( selectText[i].enabled ) {
                    if( i == en ) {
                        selectButton[i].SetActive( true );
                        selectButton[i].transform.localScale = new Vector3( 1, 1, 1 );
                        selectButton[i].transform.DOScaleX( 0, 0.3f ).SetDelay( 0.5f ).SetEase( Ease.OutCubic ).OnComplete( selectHideEnd );
                    } else {
                        selectButton[i].SetActive( true );
                        selectButton[i].transform.localScale = new Vector3( 1, 1, 1);
                        selectButton[i].transform.DOScaleX( 0, 0.3f ).SetEase( Ease.OutCubic );
                    }
                }
            }
        }
        /// <summary>
        /// selectNum is cleared only after it has been handed to avgDataControlHandler.
        /// </summary>
        private void selectHideEnd() {
            avgDataControlHandler.onSelected( selectNum );
            selectNum = -1;
        }
    }
}
