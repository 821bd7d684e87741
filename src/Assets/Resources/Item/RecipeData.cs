/*
 * Crafting recipe definition: name, type, consumption flag, the produced Product, the Material
 * list and a Correction. The copy constructor creates new Product and Correction objects, and the
 * material list goes through CloneObj.CloneObject.
 */
using System.Collections.Generic;
[System.Serializable]
public class RecipeDataSet
{
	public int					index;
	public string 				name;				// レシピ名
	public int					type;				// レシピの種類(未使用)
	public bool					consumption;		// 調合後にレシピの消費
	public Product				product;			// 作成成功時に作成される製品と数
	public List<Material>		material;			// レシピで必要な素材重量と必要数
	public Correction			correction;			// レシピに補正をかける処理の回数
	public RecipeDataSet()
	{
		index = -1;
		name = string.Empty;
		type = 0;
		consumption = false;
		product = new Product();
		material = new List<Material>();
		correction = new Correction();
	}

	public RecipeDataSet( RecipeDataSet dat )
	{
		index = dat.index;
		name = dat.name;
		type = dat.type;
		consumption = dat.consumption;
		product = new Product( dat.product );
		material = CloneObj.CloneObject( dat.material );
		correction = new Correction( dat.correction );
	}

	/// <summary>
	/// Set writes into the existing product and correction objects instead of replacing them, so
	/// any other reference to those objects sees the new values.
	/// </summary>
	public void Set( RecipeDataSet dat )
	{
		index = dat.index;
		name = dat.name;
		type = dat.type;
		consumption = dat.consumption;
		product.Set( dat.product );
		material = CloneObj.CloneObject( dat.material );
		correction.Set( dat.correction );
	}

}
