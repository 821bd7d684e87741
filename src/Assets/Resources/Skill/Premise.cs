/// <summary>
/// Pairs a skill id with a level; defaults are id -1 and level 0.
/// </summary>
[System.Serializable]
public class Premise
{
	public int id;
	public int level;

	public Premise()
	{
		id = -1;
		level = 0;
	}

	public Premise(Premise dat)
	{
		id = dat.id;
		level = dat.level;
	}

	public void Set(Premise dat)
	{
		id = dat.id;
		level = dat.level;
	}
}
