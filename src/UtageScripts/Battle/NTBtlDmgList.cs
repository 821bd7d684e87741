/// <summary>
/// Each entry pairs a switch sw with a value val kept only while sw is positive. BtlDmgList groups
/// four entries and reports whether any is on or all values are zero.
/// </summary>
[System.Serializable]
public class BtlDmgListData
{
	public int sw;
	public int val;

	public BtlDmgListData() {
		this.sw = 0;
		this.val = 0;
	}
	
	public void Set(int s, int va){
		// Set(0, 50) gives val 0, and Set(1, 50) gives val 50.
		this.val = (this.sw = s) > 0 ? va : 0;
	}
	public void CheckLimit(int limit) {
		// With val 120 and limit 99, val becomes 99.
		this.val = this.val <= limit ? this.val : limit;
	}
}

[System.Serializable]
public class BtlDmgList
{
	public BtlDmgListData hpAT;
	public BtlDmgListData mpAT;
	public BtlDmgListData hpRE;
	public BtlDmgListData mpRE;
	
	public BtlDmgList(){
		this.hpAT = new BtlDmgListData ();
		this.mpAT = new BtlDmgListData ();
		this.hpRE = new BtlDmgListData ();
		this.mpRE = new BtlDmgListData ();
	}
	
	public int CheckHPAT(){
		return this.hpAT.sw;
	}
	public int CheckMPAT(){
		return this.mpAT.sw;
	}
	public int CheckHPRE(){
		return this.hpRE.sw;
	}
	public int CheckMPRE(){
		return this.mpRE.sw;
	}
	public bool CheckAll(){
		return (this.hpAT.sw > 0 || this.mpAT.sw > 0 || this.hpRE.sw > 0 || this.mpRE.sw > 0) ? true : false;
	}
	public bool CheckMiss(){
		// Only values are checked, so entries that are switched on with val 0 still count as a
		// miss.
		return (this.hpAT.val == 0 && this.mpAT.val == 0 && this.hpRE.val == 0 && this.mpRE.val == 0) ? true : false;
	}
}
