//	CommandInput.pattern：モンスターの行動（DE004/005 は自陣を狙うので ACTION は味方へ）
public enum cmt : int
{
	ACTION	= 11,	//	味方へ
	GUARD	= 1,	//	プレイヤーへ
}
