/*
 * Serializable record of difficulty, item capacity, gold, score, clear counters, last battle
 * result, and battle and turn state. It starts on EASY (stored as 2) with a capacity of 100.
 * CalLevel adds difficulty2 to a level and raises any result below 1 to 1, so level 3 with
 * difficulty2 at -5 gives 1. DiffFact returns 0.1 whatever the difficulty.
 */
using System;

[Serializable]
public class GameDataSet
{
	public int				difficulty;		// 難易度(literalDataSet.DifficultyType)
	public int				difficulty2;	// 追加難易度
	public int				item;			// 所持できるアイテム数
	public int				gold;			// 所持金
	public int				score;			// スコア
	public int				clear;			// クリア回数
	public int				questClear;		// クエストクリア数
	public int				battleResult;	// 戦闘結果 勝利:1 敗北:-1 逃走:2
	public NTBattleInfo		battleInfo;		// 戦闘情報
	public NTTurnCount		turn;			// 経過ターン

	public	GameDataSet()
	{
		difficulty		= (int)literalDataSet.DifficultyType.EASY;
		difficulty2		= 0;
		item			= 100;
		gold			= 0;
		score			= 0;
		clear			= 0;
		questClear		= 0;
		battleResult	= 0;
		battleInfo		= new NTBattleInfo();
		turn			= new NTTurnCount();
	}

	/**
	 * 難易度による能力の係数
	 */
	public float	DiffFact()
	{
		return 0.1f;
	}

	/**
	 * 難易度によるレベル補正
	 */
	public int	CalLevel(int lv)
	{
		int wklv = lv + difficulty2;
		return wklv < 1 ? 1 : wklv;
	}

	public int	GetGold()
	{
		return gold;
	}

	public int	GetScore()
	{
		return score;
	}
}
