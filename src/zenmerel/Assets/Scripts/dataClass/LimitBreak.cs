/*
 * Tracks the limit gauge, the points earned from it and the limit break turns left.
 */
using System;

[Serializable]
public class LimitBreak
{
	public int	limitGauge;		// ゲージ 0～100
	public int	limitPoint;		// ゲージが溜まって得たポイント
	public int	limitPointMax;	// ポイントの上限
	public int	breakCounter;	// リミットブレイクの残りターン

	public	LimitBreak()
	{
		limitGauge		= 0;
		limitPoint		= 0;
		limitPointMax	= 3;
		breakCounter	= 0;
	}

	/**
	 * ゲージ加算：満タンでポイントになる
	 */
	public void	AddLimitGauge(int val)
	{
		limitGauge += val;
		// Each full 100 becomes a point until limitPointMax is reached, and then the gauge stops
		// at 100. For example, a gauge of 80 plus 250 with 1 point gives 3 points and a gauge of
		// 100.
		while (limitGauge >= 100) {
			if (limitPoint < limitPointMax) {
				limitPoint++;
				limitGauge -= 100;
			} else {
				limitGauge = 100;
				break;
			}
		}
	}

	public void	SubLimitGauge(int val)
	{
		limitGauge = limitGauge > val ? limitGauge - val : 0;
	}

	/**
	 * リミットブレイク中か
	 */
	public bool	CheckLimitBreak()
	{
		return breakCounter > 0;
	}

	public void	DecLimitBreak()
	{
		if (breakCounter > 0) {
			breakCounter--;
		}
	}
}
