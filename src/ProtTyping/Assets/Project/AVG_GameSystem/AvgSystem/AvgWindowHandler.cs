/*
 * Message-window component. It caches the name and body Text, the click mark, the face image and
 * the background Image found under windowImage, and provides setters for text, colors, font size,
 * background and face sprites, and opacity. AvgUiControl reaches it through its CanvasWindow
 * getter. SetClear returns the window to empty text, a hidden face and a visible background with
 * no sprite.
 */
using UnityEngine;
using UnityEngine.UI;


namespace AvgSystem
{
    public class AvgWindowHandler : ComponentsControlBase
    {
        [SerializeField]
        Text m_CanvasName;
        [SerializeField]
        Text m_CanvasText;
        [SerializeField]
        Image m_markImage;
        [SerializeField]
        Image m_CanvasFaceImage;
        [SerializeField]
        Image m_CanvasWindowImage;


        public Text CanvasName
        {
            get { return m_CanvasName; }
        }



        public Text CanvasText
        {
            get { return m_CanvasText; }
        }
        public Image markImage
        {
            get { return m_markImage; }
        }

        public Image CanvasFaceImage
        {
            get { return m_CanvasFaceImage; }
        }

        public Image CanvasWindowImage
        {
            get { return m_CanvasWindowImage; }
        }


        // Use this for initialization
        void Start()
        {
            SetControlComponents();
        }

        // Update is called once per frame
        void Update()
        {

        }


        /// <summary>
        /// Nulls every reference so that SetControlComponents resolves each one again from its
        /// path.
        /// </summary>
        public override void ResetControlComponents()
        {
            m_CanvasName = null;
            m_CanvasText = null;
            m_markImage = null;
            m_CanvasFaceImage = null;
            m_CanvasWindowImage = null;
            SetControlComponents();
        }
        public override void SetControlComponents()
        {
            m_CanvasName = CheckComponents<Text>(m_CanvasName, "windowImage/Name");
            m_CanvasText = CheckComponents<Text>(m_CanvasText, "windowImage/Text");
            m_markImage = CheckComponents<Image>(m_markImage, "windowImage/MarkImage");
            m_CanvasFaceImage = CheckComponents<Image>(m_CanvasFaceImage, "windowImage/FaceImage");
            // The background is the windowImage object itself; the other references are its
            // children.
            m_CanvasWindowImage = CheckComponents<Image>(m_CanvasWindowImage, "windowImage");
        }





        /// <summary>
        /// 対象データを初期化する
        /// </summary>
        public void SetClear()
        {
            // Scale and rotation are reset on both text objects, but position is left as it is.
            m_CanvasText.text = string.Empty;
            m_CanvasText.transform.localScale = Vector3.one;
            m_CanvasText.transform.localEulerAngles = Vector3.zero;

            m_CanvasName.text = string.Empty;
            m_CanvasName.transform.localScale = Vector3.one;
            m_CanvasName.transform.localEulerAngles = Vector3.zero;

            m_CanvasFaceImage.enabled = false;
            m_CanvasFaceImage.sprite = null;
            // The background stays enabled while its sprite is removed, so Unity still draws it as
            // a plain rectangle.
            m_CanvasWindowImage.enabled = true;
            m_CanvasWindowImage.sprite = null;
        }

        /// <summary>
        /// テキスト情報を設定する
        /// </summary>
        public void SetTexts(avgViewTextData obj)
        {
            // A null argument leaves the window unchanged. Otherwise the name, text, font size and
            // both colors are replaced.
            if (obj != null)
            {
                SetText(obj.name, obj.text);

                m_CanvasText.fontSize = obj.textsize;
                m_CanvasText.color = obj.textcolor.toColor();
                m_CanvasName.color = obj.namecolor.toColor();

            }
        }

        /// <summary>
        /// テキスト情報を設定する
        /// </summary>
        public void SetText(string nam, string txt)
        {
            m_CanvasText.text = txt;
            m_CanvasName.text = nam;
        }



        /// <summary>
        /// ウィンドウ画像を設定する
        /// </summary>
        public void SetWindowImage(string nam, binaryLoad.LoadType md)
        {
            // Loads the named PNG into the background through binaryLoad; md selects how
            // binaryLoad loads it.
            binaryLoad.updatePng2Image(m_CanvasWindowImage, nam, 0.5f, 0.5f, md);
        }

        public void SetWindowAlpha(float al)
        {
            m_CanvasWindowImage.color = new Color(1f, 1f, 1f, al);
        }

        /// <summary>
        /// The face sprite is replaced even when en is false; en only decides whether it is drawn.
        /// </summary>
        public void SetFaceImage(string nam, binaryLoad.LoadType md, bool en)
        {
            binaryLoad.updatePng2Image(m_CanvasFaceImage, nam, 0.5f, 0.5f, md);
            m_CanvasFaceImage.enabled = en;
        }






    }
}
