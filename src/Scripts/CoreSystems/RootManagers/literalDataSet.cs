/// <summary>
/// Difficulty levels, numbered from INIT at 1 up to MASTER at 5.
/// </summary>
public class literalDataSet
{
	// 難易度
	public enum DifficultyType
	{
		INIT = 1,
		EASY,
		NORMAL,
		HARD,
		MASTER,
	}
}
