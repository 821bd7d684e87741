/*
 * Wraps a string-keyed dictionary of flags and objects, saved to and loaded from a binary file
 * through binaryLoad. Typed getters cast the stored object directly, and their overloads insert a
 * default when the key is missing. Generic helpers key entries by the type's short name and store
 * them as live instances, LitJson strings or MsgPack bytes. Stor and Restor copy the dictionary to
 * and from the backup bytes, and a separate attache slot holds one packed object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using MsgPack;

//! ゲーム全般データ格納
[Serializable]
public class gameDatasData {
	//! データコンテナ
	[Serializable]
	public class gameDatasDatas {
		public Dictionary<string, object> flg;		//!< フラグ
		public byte[] backup;	//!< システム記憶用
		public byte[] image;	//!< 画像で置きたい奴

		public byte[] attache;	//!< 添付

		//! コンストラクタ
		public gameDatasDatas() {
			flg = new Dictionary<string, object>();
			backup = null;
			image = null;

			attache = null;
		}
	}

	private gameDatasDatas m_datas;	//!< フラグデータ

	//! コンストラクタ
	public gameDatasData() {
		m_datas = new gameDatasDatas();
	}

	//! フラグアクセス
	public Dictionary<string, object> flg {
		get { return m_datas.flg; }
	}

	//! 画像アクセス
	public byte[] image {
		set { m_datas.image = value; }
		get { return m_datas.image; }
	}

	public void Stor() {
		ObjectPacker packer = new ObjectPacker();
		m_datas.backup = packer.Pack(m_datas.flg);
	}

	public void Restor() {
		ObjectPacker packer = new ObjectPacker();
		// The dictionary is replaced, so references previously taken from flg no longer point at
		// the live data.
		m_datas.flg = packer.Unpack<Dictionary<string, object>>(m_datas.backup);
	}

	//! 値取得(int型として取得)
	public int GetInt(string name) {
		if (m_datas.flg.ContainsKey(name)) {
			// The cast unboxes exactly, so a stored long or double throws InvalidCastException
			// instead of converting.
			return (int)m_datas.flg[name];
		}
		//"name"が見つからないなら0を返す
		return 0;
	}

	//! 値取得(float型として取得)
	public float GetFloat(string name) {
		if (m_datas.flg.ContainsKey(name)) {
			return (float)m_datas.flg[name];
		}
		//"name"が見つからないなら0を返す
		return 0f;
	}

	//! 値取得(文字列として取得)
	public string GetString(string name)
	{
		if (m_datas.flg.ContainsKey(name))
		{
			return (string)m_datas.flg[name];
		}
		//"name"が見つからないならnullを返す
		return null;
	}

	//! 値取得(int型として取得)
	public int GetInt(string name, object value) {
		// A missing key is created with value, so a later call with a different default returns
		// the value stored first.
		if(m_datas.flg.ContainsKey(name)) {
			return (int)m_datas.flg[name];
		}
		//"name"が見つからないならvalueを設定し、valueを返す
		return (int)(m_datas.flg[name] = value);
	}

	//! 値取得(float型として取得)
	public float GetFloat(string name, object value) {
		if (m_datas.flg.ContainsKey(name)) {
			return (float)m_datas.flg[name];
		}
		//"name"が見つからないならvalueを設定し、valueを返す
		return (float)(m_datas.flg[name] = value);
	}

	//! 値取得(文字列として取得)
	public string GetString(string name, object value)
	{
		if (m_datas.flg.ContainsKey(name))
		{
			return (string)m_datas.flg[name];
		}
		//"name"が見つからないならvalueを設定し、valueを返す
		return (string)(m_datas.flg[name] = value);
	}

	//! データ削除
	public void DelData(string name) {
		if (m_datas.flg.ContainsKey(name)) {
			m_datas.flg.Remove(name);
		}
	}

	//! 値設定
	public void SetData(string name, object value) {
		m_datas.flg[name] = value;
	}

	//! クラス設定
	public void SetObject<T>() where T : class {
		// Both SetObject overloads fill only a missing key, whereas SetData always overwrites.
		if(!m_datas.flg.ContainsKey(typeof(T).Name)) {
			m_datas.flg[typeof(T).Name] = Activator.CreateInstance<T>();
		}
	}

	//! クラス設定
	public void SetObject<T>( T obj ) where T : class {
		if (!m_datas.flg.ContainsKey(typeof(T).Name)) {
			m_datas.flg[typeof(T).Name] = obj;
		}
	}

	//! クラス取得
	public T GetObject<T>() where T : class {
		if (!m_datas.flg.ContainsKey(typeof(T).Name)) {
			m_datas.flg[typeof(T).Name] = Activator.CreateInstance<T>();
		}
		return (T)m_datas.flg[typeof(T).Name];
	}

	//! クラス削除
	public void DelObject<T>() where T : class {
		if (m_datas.flg.ContainsKey(typeof(T).Name)) {
			m_datas.flg.Remove(typeof(T).Name);
		}
	}

	//! 走査オブジェクト設定
	public void SetAttache(object obj) {
		ObjectPacker packer = new ObjectPacker();
		m_datas.attache = packer.Pack(obj);
	}

	//! 走査オブジェクト取得
	public T GetAttache<T>() where T : class {
		// When nothing is attached, a new T is packed and returned. Otherwise each call unpacks a
		// fresh object, so changes to it persist only after SetAttache is called again.
		if (m_datas.attache == null) {
			ObjectPacker packer = new ObjectPacker();
			T obj = Activator.CreateInstance<T>();
			byte[] battache = packer.Pack(obj);
			m_datas.attache = battache;
			return obj;
		} else {
			Debug.Log("get =>"+m_datas.attache);
			ObjectPacker packer = new ObjectPacker();
			return packer.Unpack<T>(m_datas.attache);
		}
	}

	//! クラスJson設定
	public void SetJson<T>(T obj) where T : class {
		string str = typeof(T).Name;
		if (str != null) {
			string json = JsonMapper.ToJson(obj);
			m_datas.flg[str] = json;
		}
	}

	//! クラスJson取得
	public T GetJson<T>() where T : class {
		// SetObject, SetJson and SetPack all write under typeof(T).Name. Mixing them for one type
		// leaves an entry that the string or byte[] cast in GetJson or GetPack cannot read.
		string str = typeof(T).Name;
		if (!m_datas.flg.ContainsKey(str)) {
			T obj = Activator.CreateInstance<T>();
			string json = JsonMapper.ToJson(obj);
			m_datas.flg[str] = json;
			return obj;
		} else {
			Debug.Log("get =>"+m_datas.flg[str]);
			return JsonMapper.ToObject<T>((string)m_datas.flg[str]);
		}
	}

	//! クラスPack設定
	public void SetPack<T>(T obj) where T : class {
		// 保存用に名前を取得
		string str = typeof(T).Name;
		if (str != null) {
			ObjectPacker packer = new ObjectPacker();
			byte[] ba = packer.Pack(obj);
			m_datas.flg[str] = ba;
		}
	}

	//! クラスPack取得
	public T GetPack<T>() where T : class {
		// 保存用に名前を取得
		string str = typeof(T).Name;
		if (!m_datas.flg.ContainsKey(str)) {
			ObjectPacker packer = new ObjectPacker();
			T obj = Activator.CreateInstance<T>();
			byte[] ba = packer.Pack(obj);
			m_datas.flg[str] = ba;
			return obj;
		} else {
			Debug.Log("get =>"+m_datas.flg[str]);
			ObjectPacker packer = new ObjectPacker();
			return packer.Unpack<T>((byte[])m_datas.flg[str]);
		}
	}

	//! フラグ読み込み
	public void loadData(string name) {
		// The cast uses as, so a file holding any other type leaves m_datas null.
		m_datas = binaryLoad.LoadFromBinaryFile(name) as gameDatasData.gameDatasDatas;
	}

	//! フラグ書き込み
	public void saveData(string name) {
		binaryLoad.SaveToBinaryFile(m_datas, name);
	}

	//! 要素蓄積
	public bool tryData(string nm, object ob, bool cl)
	{
		// The return value reports whether nm already existed. The value is written when the key
		// was absent or when cl is true.
		bool err = m_datas.flg.ContainsKey(nm);
		if (!err || cl) m_datas.flg[nm] = ob;
		return err;
	}
	//! 要素数
	public int Count{
		get{ return m_datas.flg.Count;}
	}
}
