namespace BattleSystem{
	//	モンスターのスキル窓："commandFace" の charaCutinMini2 と同じもの
	public class MobSkillWindow : charaCutinMini2
	{
	}
}
