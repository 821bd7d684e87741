/// <summary>
/// Holds weapon, shield, material and special-effect integers; equip1, equip2 and buff default to
/// -1, condition to 0, and copies go field by field.
/// </summary>
[System.Serializable]
public class Movement
{
	public int equip1;	// 武器
	public int equip2;	// 盾
	public int buff;	// 材質
	public int condition;	// 特殊効果
	public Movement()
	{
		equip1 = -1;
		equip2 = -1;
		buff = -1;
		condition = 0;
	}
	public Movement( Movement dat )
	{
		equip1 = dat.equip1;
		equip2 = dat.equip2;
		buff = dat.buff;
		condition = dat.condition;
	}
	public void Set( Movement dat )
	{
		equip1 = dat.equip1;
		equip2 = dat.equip2;
		buff = dat.buff;
		condition = dat.condition;
	}

}
