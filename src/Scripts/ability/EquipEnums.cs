// 装備情報の列挙
public enum SocketColor
{
	/// <summary>
	/// NONE, equal to 0, is the only member of each of these three enums.
	/// </summary>
	NONE = 0,
}

public enum SocketNum
{
	NONE = 0,
}

public enum Attribute
{
	NONE = 0,
}
