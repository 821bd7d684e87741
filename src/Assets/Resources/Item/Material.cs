/// <summary>
/// Recipe ingredient entry with an id, a name and minimum and maximum required counts, defaulting
/// to index -1 and zero counts; copies go field by field.
/// </summary>
[System.Serializable]
public class Material						// 材料
{
	public int		index;					// ＩＤ番号
	public string	name;					// 名称
	public int		min;					// 最低必要数
	public int		max;					// 最大必要数
	public Material()
	{
		index = -1;
		name = string.Empty;
		min = 0;
		max = 0;
	}

	public Material( Material dat )
	{
		index = dat.index;
		name = dat.name;
		min = dat.min;
		max = dat.max;
	}

	public void Set( Material dat )
	{
		index = dat.index;
		name = dat.name;
		min = dat.min;
		max = dat.max;
	}
}
