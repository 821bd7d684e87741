/*
 * Holds two serializable records. One is system-wide state: the screen mode, the current and new
 * user numbers and names, a page index, and an avg data control object. The other is a per-save
 * summary that setData fills from a gameDatas instance. That summary has accumulated play time,
 * the save timestamp, a title, six party slots and short text values.
 */
using System;

[Serializable]
public class systemDataSet
{
	public bool fullScreen;

	public int currentUserNo;

	public string currentUserName;

	public int newUserNo;

	public int currentUserPage;

	public AvgSystem.avgDataControlSystem avgDataControl;

	public systemDataSet()
	{
		this.fullScreen = false;
		this.currentUserNo = -1;
		this.currentUserName = string.Empty;
		this.newUserNo = -1;
		this.currentUserPage = 0;
		this.avgDataControl = new AvgSystem.avgDataControlSystem();
	}
}

[Serializable]
public class userSavedataAttach
{
	public long playTime;

	public string name = "title";

	public string saveTime = "2015/01/01";

	public int[] memberIds = new int[] { -1, -1, -1, -1, -1, -1 };

	public int[] memberLevel = new int[] { -1, -1, -1, -1, -1, -1 };

	public string[] memberImage = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

	public string[] valueText = new string[10];

	/// <summary>
	/// Lives only in memory between setData calls on the same object, and lets play time be added
	/// in increments instead of being recomputed.
	/// </summary>
	private long m_countedTicks;	//開始・ロード以降、加算済みの時間

	public void setData(gameDatas gd)
	{
		DateTime now = DateTime.Now;
		this.saveTime = now.ToString("yyyy/MM/dd HH:mm:ss");
		// Only the ticks not already counted are added. Example: start at 0, save at 10 min adds
		// 10 min; saving again at 15 min adds 15 − 10 = 5 min, so playTime is 15 min and not 25.
		long played = now.Ticks - gd.startPlayTimes.Ticks;
		this.playTime += played - m_countedTicks;
		m_countedTicks = played;
		this.name = (gd.rootManagerSave.SaveName + " " + gd.rootManagerSave.SaveSubName);
		for (int i = 0; i < 6; i++)
		{
			// A member value of -1 marks an empty slot; both branches write all three arrays, so
			// stale data from an earlier save is overwritten.
			int num = gd.userData.PlayerPartyData.member[i];
			if (num != -1)
			{
				CharaDataSet charaDataSet = gd.userData.CharaData[num];
				this.memberIds[i] = num;
				this.memberLevel[i] = (int)charaDataSet.LEVELS;
				this.memberImage[i] = string.Empty;
			}
			else
			{
				this.memberIds[i] = -1;
				this.memberLevel[i] = -1;
				this.memberImage[i] = string.Empty;
			}
		}
		this.valueText[0] = gd.userData.GameData.clear.ToString();
		this.valueText[1] = gd.userData.GameData.questClear.ToString();
		// Casting the stored int to the enum makes ToString give the member name; an undefined
		// value prints as its number.
		this.valueText[2] = ((literalDataSet.DifficultyType)gd.userData.GameData.difficulty).ToString();
		this.valueText[3] = gd.userData.GameData.GetGold().ToString();
		double[] array = gd.userData.GameData.turn.GetTime();
		// Only the first two GetTime entries, day count and hour, are used. Indices 0 to 4 of
		// valueText are set, and 5 to 9 are left as they are.
		this.valueText[4] = string.Format("{0}日{1}時", array[0], array[1]);
	}
}
