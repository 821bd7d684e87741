/*
 * Keeps a backlog of dialogue lines and shows them in a log window. SetLog appends a name, text
 * and voice entry to a static list shared by every instance, trims it to the number of panel slots
 * and redraws. DrawLog fills the pooled panels newest first and sizes the back panel to fit them.
 * Awake must run before any SetLog call, because it creates the pooled panels that DrawLog
 * indexes. Show and Hide tween scale and alpha and call soundManager, and a right click calls
 * Hide.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

using DG.Tweening;

using CoreSystem;

using UnityEngine.UI;
using UnityEngine.EventSystems;

using LitJson;


namespace AvgSystem {
    public class AvgCanvasLogControl : ComponentsControlBase, IPointerClickHandler {
        #region 変数群
        /// <summary>
        /// One backlog entry. Its fields default to empty strings, so an entry made with the
        /// parameterless constructor holds no nulls.
        /// </summary>
        public class LogControlData {
            public string text = string.Empty;
            public string voice = string.Empty;
            public string name = string.Empty;
            public LogControlData() {
            }
            public LogControlData( string nm, string tx, string vc ) {
                SetData( nm, tx, vc );
            }
            public void SetData( string nm, string tx, string vc ) {
                text = tx;
                voice = vc;
                name = nm;
            }
        }

        /// <summary>
        /// Static, so it is shared by all instances and outlives any one of them. SetLog keeps its
        /// count at or below m_logPanels.Length.
        /// </summary>
        static private List<LogControlData> backLog = new List<LogControlData>();
        private avgDataControlUser controlData = null;
        [SerializeField]
        GameObject m_logPanel;
        [SerializeField]
        RectTransform m_logBackPanel;
        /// <summary>
        /// The pool size is 25, and this length also caps the backlog length.
        /// </summary>
        private GameObject[] m_logPanels = new GameObject[25];
        public bool logWindowEnable = false;

        #endregion

        [SerializeField]
        private void Awake() {
            // tp flips after each panel, so neighbouring rows get alternating SetColor values.
            bool tp = false;
            for( int i = 0; i < m_logPanels.Length; i++ ) {
                m_logPanels[i] = GameObject.Instantiate( m_logPanel );
                m_logPanels[i].transform.SetParent( this.gameObject.transform.FindChild( "logPanel/Panel") );
                m_logPanels[i].transform.localScale = Vector3.one;
                RectTransform tr = m_logPanels[i].GetComponent<RectTransform>();
                // Rows are stacked 80 units apart on y: panel 0 sits at 0 and panel 3 at 240.
                tr.anchoredPosition = new Vector2( 0, 80 * i );
                m_logPanels[i].GetComponent<AvgLogPanelHandler>().SetColor( tp );
                tp = !tp;
            }
        }
        void Start() {
            SetControlComponents();
        }
        void Update() {
        }
        override public void ResetControlComponents() {
            m_logBackPanel = null;
            SetControlComponents();
        }
        override public void SetControlComponents() {
            m_logBackPanel = CheckComponents<RectTransform>( m_logBackPanel, "logPanel/Panel" );
        }
        #region ユーザー用API群
        /// <summary>
        /// Entries with empty text are ignored. Because each call adds exactly one entry, removing
        /// a single oldest entry is enough to keep the cap: with 25 entries stored, a 26th pushes
        /// the oldest out and 25 remain.
        /// </summary>
        public void SetLog( string nm, string tx, string vc ) {
            if( tx != string.Empty ) {
                backLog.Add( new LogControlData( nm, tx, vc ) );
                if( backLog.Count > m_logPanels.Length ) {
                    backLog.RemoveAt( 0 );
                }
                DrawLog();
                Debug.Log( "logset("+backLog.Count+")= ");
            }
        }
        #endregion

        #region 隠すコード

        #region 画面動作
        public void Show() {
            ShowInit();
            soundManager.StorVoice();
            rectTransform.anchoredPosition = new Vector2( 0, 0 );
            rectTransform.localScale = new Vector3( 0.8f, 0.8f, 1.0f );
            canvasGroup.alpha = 0.0f;
            // Scales from 0.8 to 1 while fading in over 0.2 seconds; ShowEnd runs only after both
            // tweens finish.
            Sequence sq = DOTween.Sequence();
            sq.Append( rectTransform.DOScale( 1.0f, 0.2f ).SetEase( Ease.OutCubic ) );
            sq.Join( canvasGroup.DOFade( 1.0f, 0.2f ).SetEase( Ease.Linear ) );
            sq.AppendCallback( this.ShowEnd );
            sq.Play();
        }
        protected void ShowEnd() {
            ShowEndInit();
        }
        public void Hide() {
            HideInit();
            soundManager.StopVoice();
            Sequence sq = DOTween.Sequence();
            sq.Append( rectTransform.DOScale( 0.9f, 0.10f ).SetEase( Ease.InCubic ) );
            sq.Join( canvasGroup.DOFade( 0.0f, 0.10f ).SetEase( Ease.Linear ) );
            sq.AppendCallback( this.HideEnd );
            sq.Play();
        }
        protected void HideEnd() {
            // Runs only after the fade-out completes, so logWindowEnable stays true until the
            // window has fully faded.
            this.rectTransform.anchoredPosition = new Vector2( 1280, 720 );
            logWindowEnable = false;
            HideEndInit();
        }
        #endregion
        /// <summary>
        /// Reads backLog from the last entry backwards, so panel 0 shows the newest line, and
        /// deactivates panels beyond the entry count. max grows by 80 per shown entry and is raised
        /// to at least 720. For example, 5 entries give 400, which becomes 720, while 12 entries
        /// give 960.
        /// </summary>
        public void DrawLog() {
            int max = 0;
            int n = backLog.Count - 1;
            for( int i = 0; i < m_logPanels.Length; i++ ) {
                if( n >= 0 ) {
                    m_logPanels[i].GetComponent<AvgLogPanelHandler>().SetLogView( backLog[n] );
                    m_logPanels[i].SetActive( true );
                    max = max + 80;
                } else {
                    m_logPanels[i].SetActive( false );
                }
                n--;
            }
            if(max<720) {
                max = 720;
            }
            m_logBackPanel.sizeDelta = new Vector2( 1280, max );
        }

        /// <summary>
        /// Only the right button closes the window; other clicks are ignored.
        /// </summary>
        public void OnPointerClick( PointerEventData eventData ) {
            if( eventData.button == PointerEventData.InputButton.Right ) {
                this.Hide();
            }
        }
        #endregion
    }
}
