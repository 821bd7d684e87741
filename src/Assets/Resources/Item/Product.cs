/// <summary>
/// Produced item's id and name, defaulting to -1 and empty; copied field by field.
/// </summary>
[System.Serializable]
public class Product						// 作成される製品
{
	public int	id;
	public string	name;

	public Product()
	{
		id = -1;
		name = string.Empty;
	}

	public Product( Product dat )
	{
		id = dat.id;
		name = dat.name;
	}

	public void Set( Product dat )
	{
		id = dat.id;
		name = dat.name;
	}
}
