//	CommandInput.pattern：モンスターの行動
public enum cmt : int
{
	ACTION	= 1,	//	プレイヤーへ
	GUARD	= 11,	//	味方へ
}
