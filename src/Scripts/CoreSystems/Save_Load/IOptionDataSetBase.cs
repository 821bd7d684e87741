// オプション設定値の基底
public interface IOptionDataSetBase
{
	/// <summary>
	/// Each option set supplies its own reset of its values.
	/// </summary>
	void ResetValue();
}
