/*
 * Fills one log entry with a speaker name, text and optional voice, and lets the player replay
 * that voice through the shared sound manager.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace AvgSystem
{
	public class AvgLogPanelHandler : ComponentsControlBase
	{
		[SerializeField] Text nametext;
		[SerializeField] Text logtext;
		[SerializeField] GameObject VoiceButton;
		[SerializeField] Image panelImage;

		string voiceName = string.Empty;

		/// <summary>
		/// Clears every reference before calling SetControlComponents so each one is looked up
		/// again.
		/// </summary>
		public override void ResetControlComponents()
		{
			nametext = null;
			logtext = null;
			VoiceButton = null;
			panelImage = null;
			SetControlComponents();
		}

		public override void SetControlComponents()
		{
			nametext = CheckComponents(nametext, "NameText");
			logtext = CheckComponents(logtext, "Text");
			VoiceButton = CheckComponents(VoiceButton, "Button");
			panelImage = GetComponent<Image>();
		}

		void Awake()
		{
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
		/// True gives a faint white backing at alpha 0.1; false makes the panel image fully
		/// transparent.
		/// </summary>
		public void SetColor(bool cl){
			if (cl)
			{
				panelImage.color = new Color(1.0f, 1.0f, 1.0f, 0.1f);
			}
			else
			{
				panelImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			}
		}

		public void SetLogView(AvgCanvasLogControl.LogControlData ld)
		{
			nametext.text = ld.name;
			logtext.text = ld.text;
			voiceName = ld.voice;
			// The voice button is shown only when a voice name came with the entry.
			if (voiceName != string.Empty)
			{
				VoiceButton.SetActive(true);
			}
			else
			{
				VoiceButton.SetActive(false);
			}
		}

		public void OnPlayVoice()
		{
			if (voiceName != string.Empty)
			{
				soundManager.PlayVoice(voiceName, false, false);
			}
		}
	}
}
