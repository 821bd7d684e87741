/*
 * Lazy singleton holding the game's saved state in gameDatasData containers: sflg for the system
 * and options file, flg for user save slots, plus tflg. It also holds a cache of JSON data lists
 * keyed by type name and a scene stack. The first Instance access runs the constructor, which
 * creates a SaveDatas folder, then gameDatasInit, which loads or creates systemdata.dat, unpacks
 * the user packs from flg and writes the system file back. Saving packs the current objects into
 * flg and writes userdataN.dat; loading reads a file and swaps in the unpacked objects. Scan
 * methods build SaveLoadAttach entries, each a slot's attachment plus its image bytes, for save
 * and load lists.
 */
using UnityEngine;

using CoreSystem;

using RootManagers;
using System;
using System.IO;

using System.Xml.Serialization;
using System.Collections.Generic;

using LitJson;

public class gameDatas{
    private static gameDatas instance = null;

    /// <summary>
    /// One list entry: a slot's attachment data and the image bytes stored in that slot.
    /// </summary>
    public class SaveLoadAttach	{
		public userSavedataAttach datas;
		public byte[] image;
		public SaveLoadAttach(userSavedataAttach d, byte[] i)	{
			datas = d;
			image = i;
		}
	}

    /// <summary>
    /// sflg is written to fileName; flg holds the current user slot.
    /// </summary>
    public gameDatasData	sflg;
	public gameDatasData	tflg;
	public gameDatasData	flg;
	
	public string dirName;
	public string fileName;
	public string gameVersion = "Game Version 0.8.0";
    public string systemVersion = "System Version 0.8.8";
	
	//new//
	private systemDataSet	m_systemData;
	private OptionDataSet	m_optoinData;
	
    public systemDataSet systemData {
        get { return m_systemData; }
    }
    public OptionDataSet optoinData {
        get { return m_optoinData; }
    }
    //new//
    private userDataSet m_userDataBackup;
	private userDataSet m_userData;
    
    public userDataSet userData {
        get { return m_userData; }
    }

    //new extend
    Dictionary<string, object> m_extData;
    public Dictionary<string, object> extData {
        get { return m_extData; }
    }
    public RootManagerSaveSet rootManagerSave;
	
	public userSavedataAttach savedataAttach;
	
	public List<SaveLoadAttach> savedataList;
	
    public AvgSystem.avgDataControlUser avgDataUser;

    public bool onLoaded = false;
	public DateTime startPlayTimes;
	
	public List<string>	stackScene;
	
	/// <summary>
	/// Splits slot numbers: a save with n above 100 writes only its file, while a load with n below
	/// 100 updates the current slot. At n == 100 exactly, saving updates the current slot but
	/// loading does not.
	/// </summary>
	private int	m_SaveDataAuto = 100;
	
	//Init//
    public gameDatas()
    {
		m_extData = new Dictionary<string, object>();

        // Parent folder of Application.dataPath plus SaveDatas; in the Editor, dataPath ends in
        // /Assets, so the folder sits in the project root.
        dirName = System.IO.Path.GetDirectoryName(Application.dataPath)+"/SaveDatas";
		fileName = dirName + "/systemdata.dat";
		
		if( !System.IO.Directory.Exists(dirName) )	{
			System.IO.Directory.CreateDirectory(dirName);
		}
		
		//Init
		sflg = new gameDatasData();
		tflg = new gameDatasData();
		flg = new gameDatasData();
		startPlayTimes = System.DateTime.Now;
		
		savedataList = new List<SaveLoadAttach>();
		
		stackScene = new List<string>();
		
		Debug.Log("Create gameDatas instance.");
    }

	/// <summary>
	/// Must run after the constructor. A missing system file is made from defaults and saved
	/// straight away. flg is set in the constructor, so its branch runs on every call, and
	/// OnExternalLoad then OnInit get whatever GetPack returned. The final save rewrites the system
	/// file even when it was just loaded.
	/// </summary>
	public void gameDatasInit()	{
		if ( System.IO.File.Exists( fileName ) )
        {
            sflg.loadData(fileName);
            m_systemData = sflg.GetPack<systemDataSet>();
            m_optoinData = sflg.GetPack<OptionDataSet>();
            Debug.Log("loadSystemdatas = " + sflg);
        }
        else
        {
			//System
			m_optoinData = new OptionDataSet();
			sflg.SetPack(m_optoinData);
			m_systemData = new systemDataSet();
			sflg.SetPack(m_systemData);
			sflg.saveData(fileName);
			Debug.Log("gameDatas.sflg = "+sflg);
        }

        if (tflg != null)
            Debug.Log("gameDatas.tflg = " + tflg);

        if (flg != null)
        {
			savedataAttach = flg.GetAttache<userSavedataAttach>();
			rootManagerSave = flg.GetPack<RootManagerSaveSet>();
            avgDataUser = flg.GetPack<AvgSystem.avgDataControlUser>();
            m_userData = flg.GetPack<userDataSet>();
            m_userData.OnExternalLoad(this);

            m_userData.OnInit();

            Debug.Log("gameDatas.flg = " + flg);
        }
		saveSystemDatas();
	}
	
	/// <summary>
	/// instance is set before gameDatasInit runs, so code reached from init that reads Instance
	/// gets this object instead of building another; the first access does the disk work.
	/// </summary>
	public static gameDatas Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new gameDatas();
                instance.gameDatasInit();
            }
            return instance;
        }
    }
	//utility//

    public void SetScene(string n)
    {
        // Newest scene is at index 0; DelScene removes it and throws on an empty stack.
        stackScene.Insert(0, n);
    }

    public void DelScene()
    {
        stackScene.RemoveAt(0);
    }
    

    /// <summary>
    /// Keyed by the simple type name, so same-named types in different namespaces share an entry;
    /// gives null if nothing was loaded or the stored value is not List&lt;T&gt;.
    /// </summary>
    public List<T> getExtData<T> () where T : class {
        string key = typeof(T).Name;
        if (m_extData.ContainsKey(key))
            return m_extData[key] as List<T>;
        return null;
    }

    /// <summary>
    /// Loads at most once per key; if no text or no list comes back, nothing is stored and a later
    /// call tries again.
    /// </summary>
    public void loadDataSet<T>() where T : class {
        string key = typeof(T).Name;
        Debug.Log("loadDataSet= " + key);
        if ( key != null ) {
            if (!m_extData.ContainsKey(key)) {
                List<T> dataJson = null;
                string txt = binaryLoad.LoadText(key, binaryLoad.LoadType.Auto);
                if (txt != null) {
                    dataJson = JsonMapper.ToObject<List<T>>(txt);
                    if (dataJson != null)
                    {
                        m_extData[key] = dataJson;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Same source as loadDataSet but not cached: each call parses again and returns a new list.
    /// </summary>
    public static List<T> loadDataSetDynamic<T>() where T : class
    {
        string key = typeof(T).Name;
        Debug.Log("loadDataSet= " + key);
        if (key != null)
        {
            List<T> dataJson = null;
            string txt = binaryLoad.LoadText(key, binaryLoad.LoadType.Auto);
            if (txt != null)
            {
                dataJson = JsonMapper.ToObject<List<T>>(txt);
                if (dataJson != null)
                {
                    return dataJson;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Reads a Resources TextAsset named after the type, logs all its text and does not cache the
    /// result.
    /// </summary>
    public List<T> loadJsonDataSets<T>() where T : class {
        string key = typeof(T).Name;
        Debug.Log("loadJsonDatas= " + key);
        if (key != null) {
            List<T> dataJson;
            TextAsset ta = (TextAsset)Resources.Load(key);
            if (ta != null) {
                Debug.Log(ta.text);
                dataJson = JsonMapper.ToObject<List<T>>(ta.text);
                return dataJson;
            }
        }
        return null;
    }

    public void SetUserData(userDataSet ud) {
        m_userData = ud;
    }

    /// <summary>
    /// Repacks the current references before writing, so changes made to systemData and optoinData
    /// are saved.
    /// </summary>
    public void saveSystemDatas()	{
		sflg.SetPack(m_systemData);
		sflg.SetPack(m_optoinData);
		sflg.saveData(fileName);
		Debug.Log("saveSystemdatas = " + sflg.Count);
	}
	
	public void snapUserSavedatas()	{
	}
	
	/// <summary>
	/// Writes under streamingAssetsPath, the same path loadUserDatas uses when sp is true, with
	/// rootManagerSave.id forced to 1 and no image.
	/// </summary>
	public void saveInitUserDatas(int n)	{
		savedataAttach.setData(this);
		
		rootManagerSave.id = 1;

		flg.SetPack(m_userData);
		flg.SetPack(rootManagerSave);
        flg.SetPack(avgDataUser);
		flg.SetAttache(savedataAttach);
		flg.Stor();
		
		string fname = Application.streamingAssetsPath+"/userdata"+n+".dat";
		
		flg.saveData(fname);
		
		Debug.Log("saveUserDatas = " + flg.Count);
	}

    public void saveUserDatas(int n) {
        saveUserDatas(n, null);
    }

    /// <summary>
    /// Order is setData, pack, Stor, optional JPG, write. Example: n=101 writes
    /// dirName/userdata101.dat and leaves systemData alone; n=3 sets currentUserNo and newUserNo to
    /// 3 and writes userdata3.dat. The system file is not written here. With sp null, flg.image
    /// keeps whatever image it held before.
    /// </summary>
    public void saveUserDatas(int n, Texture2D sp)	{
		savedataAttach.setData(this);
		flg.SetPack(m_userData);
		flg.SetPack(rootManagerSave);
        flg.SetPack(avgDataUser);
        flg.SetAttache(savedataAttach);
		string fname;
		
		flg.Stor();
		
		if (sp != null)
			flg.image = sp.EncodeToJPG();

        if ( n > m_SaveDataAuto) {
            fname = dirName + "/userdata" + n + ".dat";
            flg.saveData(fname);
        }else {
            systemData.currentUserNo = n;
            systemData.currentUserName = dirName + "/userdata" + systemData.currentUserNo + ".dat";
            systemData.newUserNo = systemData.currentUserNo;
            flg.saveData(systemData.currentUserName);
        }
        Debug.Log("saveUserDatas = " + flg.Count);
	}
	
	
	
	/// <summary>
	/// w and h only set the starting texture size; LoadImage changes it to the file's size, while
	/// the sprite rect still uses w and h.
	/// </summary>
	public Sprite loadSaveSnapImage(int n,int w,int h)	{
		string fname = dirName + "/userdata"+n+".jpg";
		if( System.IO.File.Exists( fname ) )	{
			var getBytes = System.IO.File.ReadAllBytes(fname);
			Texture2D tex = new Texture2D (w,h);
			tex.LoadImage(getBytes);
			
			return Sprite.Create(tex, new Rect(0, 0, w, h), Vector2.zero);
		}
		return null;
	}

    /// <summary>
    /// A missing file leaves all state as it was. currentUserName takes fname even for a
    /// streamingAssets file, and the play timer restarts.
    /// </summary>
    public void loadUserDatas(int n, bool sp) {
        string fname;
        if (sp) {
            fname = Application.streamingAssetsPath + "/userdata" + n + ".dat";
        } else
            fname = dirName + "/userdata" + n + ".dat";
        Debug.Log("load= " + fname);
        if ( System.IO.File.Exists(fname) ) {
            if (n < m_SaveDataAuto)
            {
                m_systemData.currentUserNo = n;
                m_systemData.currentUserName = fname;
            }
            flg.loadData(fname);
            m_userData = flg.GetPack<userDataSet>();
            rootManagerSave = flg.GetPack<RootManagerSaveSet>();
            avgDataUser = flg.GetPack<AvgSystem.avgDataControlUser>();
            savedataAttach = flg.GetAttache<userSavedataAttach>();
            startPlayTimes = System.DateTime.Now;

            Debug.Log("loadUserDatas = " + flg.Count);
        }
    }

    /// <summary>
    /// Same as loadUserDatas, but unpacks with GetJson and does not reset startPlayTimes.
    /// </summary>
    public void loadUserDatasJson(int n, bool sp)	{
		string fname;
		if(sp)	{
			fname = Application.streamingAssetsPath+"/userdata"+n+".dat";
		}else
			fname = dirName + "/userdata"+n+".dat";
		Debug.Log("load= " + fname);
		if( System.IO.File.Exists( fname ) )	{
            if (n < m_SaveDataAuto)
            {
                m_systemData.currentUserNo = n;
                m_systemData.currentUserName = fname;
            }
            flg.loadData(fname);
			
			m_userData = flg.GetJson<userDataSet>();
            rootManagerSave = flg.GetJson<RootManagerSaveSet>();
            avgDataUser = flg.GetJson<AvgSystem.avgDataControlUser>();
            savedataAttach = flg.GetAttache<userSavedataAttach>();

			Debug.Log("loadUserDatas = " + flg.Count);
		}
	}
	
	/// <summary>
	/// Removes only the file; savedataList keeps its old entry.
	/// </summary>
	public void deleteSaveUserDatas(int n)	{
		string fname = dirName + "/userdata"+n+".dat";
		if( System.IO.File.Exists( fname ) )	{
			System.IO.File.Delete( fname );
		}
	}
	
	/// <summary>
	/// Checks slots 0 to 149, so the list index equals the slot number, with null for empty slots;
	/// this local tflg hides the field.
	/// </summary>
	public void saveloadUserCheckAll()	{
		savedataList.Clear();
        
		gameDatasData tflg = new gameDatasData();
		for(int i=0;i<150;i++)	{
			string fname = dirName + "/userdata"+i+".dat";
			if( System.IO.File.Exists( fname ) )	{
				Debug.Log("ck = "+fname);
				tflg.loadData(fname);
                savedataList.Add(new SaveLoadAttach(tflg.GetAttache<userSavedataAttach>(), tflg.image));
			}else
				savedataList.Add(null);//空なら
		}
	}

    /// <summary>
    /// Takes flg as it stands, so it belongs after a save, and needs savedataList already filled by
    /// saveloadUserCheckAll.
    /// </summary>
    public void saveloadUserCheckAdd(int i)
    {
        savedataList[i] = new SaveLoadAttach(flg.GetAttache<userSavedataAttach>(), flg.image);
    }

	public SaveLoadAttach saveloadUserCheckSingle(int i)	{
		gameDatasData tflg = new gameDatasData();
		string fname = dirName + "/userdata"+i+".dat";
		if( System.IO.File.Exists( fname ) )	{
			Debug.Log("ck = "+fname);
			tflg.loadData(fname);
			return new SaveLoadAttach(tflg.GetAttache<userSavedataAttach>(), tflg.image);
		}
		return null;
	}
	
	/// <summary>
	/// Entry 0 is always slot 0, followed by one page of ie slots. Example: ib=2 and ie=10 give i
	/// from 20 to 29, files userdata21 to userdata30, and a list of 11 entries.
	/// </summary>
	public List<SaveLoadAttach> saveloadUserCheck(int ib,int ie)	{
		string fname = string.Empty;
		List<SaveLoadAttach> list_sav = new List<SaveLoadAttach>();
		
		gameDatasData tflg = new gameDatasData();
		
		fname = dirName + "/userdata0.dat";
		if( System.IO.File.Exists( fname ) )	{
			Debug.Log("ckx = "+fname);
			tflg.loadData(fname);
			list_sav.Add(new SaveLoadAttach(tflg.GetAttache<userSavedataAttach>(), tflg.image));
		}else
			list_sav.Add(null);//空なら
		
		for(int i=(ib*ie);i<(ib*ie+ie);i++)	{
			fname = dirName + "/userdata"+(i+1)+".dat";
			if( System.IO.File.Exists( fname ) )	{
				Debug.Log("ck = "+fname);
				tflg.loadData(fname);
				list_sav.Add(new SaveLoadAttach(tflg.GetAttache<userSavedataAttach>(), tflg.image));
			}else
				list_sav.Add(null);//空なら
		}
		return list_sav;
	}
	
	/// <summary>
	/// onLoaded is set and the scene loads even when the slot file was missing and nothing was
	/// read.
	/// </summary>
	public void loadProcess(int n)	{
		loadUserDatas(n, false);
		onLoaded = true;
        Application.LoadLevel("RootManagerStart");
	}
	
	public void loadProcessStart(int n)	{
		loadUserDatas(n, true);
		onLoaded = true;
        Debug.Log("started");
        Application.LoadLevel("RootManagerStart");
	}
	
	public void init()	{
	}
}
