/// <summary>
/// Holds a recipe correction's socket position and calculation count; the copy constructor and Set
/// both copy both integer fields.
/// </summary>
[System.Serializable]
public class Correction						// 補正
{
	public int socket;						// レシピへの補正に使うソケット配置順(-1ならなし)
	public int count;						// レシピへの補正計算回数

	public Correction()
	{
		socket = 0;
		count = 0;
	}

	public Correction( Correction dat )
	{
		socket = dat.socket;
		count = dat.count;
	}

	public void Set( Correction dat )
	{
		socket = dat.socket;
		count = dat.count;
	}
}
