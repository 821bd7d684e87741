/*
 * Breaker pairs a material number with a count, and BreakerDataSet groups a list of these under an
 * index. Each type has a default constructor, a copy constructor and Set for copying from another
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
//! 【installDetal, install】攻略情報
public class Breaker {

	public Breaker() {
		material = -1;
		count = 0;
	}
	public Breaker(Breaker dat) {
		material = dat.material;
		count = dat.count;
	}
	public void Set(Breaker dat) {
		material = dat.material;
		count = dat.count;
	}
	//! 攻略情報
	public int material;
	public int count;
}

[Serializable]
public class BreakerDataSet
{
	public int index;
	public List<Breaker> breaker;

	public BreakerDataSet() {
		index = -1;
		breaker = new List<Breaker>();
	}
	public BreakerDataSet(BreakerDataSet dat) {
		index = dat.index;
		// Both this constructor and Set replace the list with whatever CloneObj.CloneObject
		// returns for dat.breaker, rather than appending to it.
		breaker = CloneObj.CloneObject(dat.breaker);
	}
	public void Set(BreakerDataSet dat) {
		index = dat.index;
		breaker = CloneObj.CloneObject(dat.breaker);
	}

}
