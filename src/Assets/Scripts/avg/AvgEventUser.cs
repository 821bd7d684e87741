/*
 * Event functions called by name from scenario data: callFunction stores the stage, selection,
 * option and event type in fields and then runs the named function, so GetFlag reads the option
 * from the latest call.
 */
using UnityEngine;

namespace AvgSystem
{
	/// <summary>
	/// シナリオ用のイベントクラス（関数名で呼ばれる）
	/// </summary>
	public class AvgEventUser : coreEventClassBase
	{
		protected avgViewControlData m_stage;
		protected int m_select;
		protected string m_option;
		protected EventType m_type;

		public AvgEventUser()
		{
		}

		// arg : stage, 選択番号, オプション, EventType
		public override int callFunction(string name, object[] arg, object[] option = null)
		{
			// arg must hold these four values in this order and with these types, or the casts
			// throw.
			m_stage = (avgViewControlData)arg[0];
			m_select = (int)arg[1];
			m_option = (string)arg[2];
			m_type = (EventType)arg[3];
			return execFunction(name, option);
		}

		// オプション名のフラグ値を返す（ラベル分岐用）
		public int GetFlag()
		{
			return gameDatas.Instance.flg.GetInt(m_option);
		}

		// インデックサーから：フラグを立てる
		public void SetFlag(string option)
		{
			gameDatas.Instance.flg.SetData(option, 1);
		}
	}
}
