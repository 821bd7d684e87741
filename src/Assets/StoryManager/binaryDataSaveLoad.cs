/*
 * Loads game data either as raw bytes or as Unity objects, and saves or restores objects as binary
 * or JSON. Bundle loads look in the streaming assets folder, and loose-file loads look in a
 * GameResource folder beside the project's data folder. The bundle loaders split a logical path
 * into a bundle file named after its directory and an asset named after its file. The methods
 * share no state beyond the root-path properties, so they can be called in any order.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using LitJson;
using System.Collections.Generic;


public class binaryDataSaveLoad  {
    
    public static string dataRootRes
    {
        get { return Path.GetDirectoryName (Application.dataPath) + "/GameResource";}
    }
    public static string dataRoot
    {
        get { return Application.streamingAssetsPath; }
    }
    public static string dataRootAs
    {
        get { return "Assets/GameBundles"; }
    }
    public static string  Scenario 
    {
        get{return Path.GetDirectoryName (Application.dataPath) + "/GameDatas/scenario";}
    }
    
    /// <summary>
    /// Returns the bytes of a text asset held in a bundle, or null if the bundle file, the bundle
    /// or the asset is missing.
    /// </summary>
    public static byte[] LoadFromBundleToBinary(string fn)
    {
        string f  = Path.GetFileNameWithoutExtension (fn);
        // For "story/chapter1.bytes" this gives asset "chapter1" in dataRoot + "/story.unity3d",
        // so every file in one directory shares one bundle.
        string fs = dataRoot + "/" + Path.GetDirectoryName (fn) + ".unity3d";
        Debug.Log ("LoadFromBundleToBinary.Unity3d= " + fs);
        if (File.Exists (fs)) {
            AssetBundle ab=AssetBundle.CreateFromFile (fs);
            if(ab!=null)
            {
                TextAsset ta=ab.LoadAsset(f) as TextAsset;
                if(ta!=null)
                {
                    Debug.Log ("LoadFromBundleToBinary.FileName= "  + f);
                    byte[] datas = ta.bytes;
                    // The bytes are taken before the unload because Unload(true) also destroys the
                    // assets loaded from the bundle, including this TextAsset.
                    ab.Unload(true);
                    return datas;
                }
                ab.Unload(true);
            }
        } 
        Debug.Log("LoadFromBundleToBinary.NotFileName= "  + f);
        return null;
    }
    
    /// <summary>
    /// Reads a whole file under dataRootRes, with fn taken as a path relative to that folder, and
    /// returns null when the file is absent.
    /// </summary>
    public static byte[] LoadFromResourceToBinary(string fn)
    {
        string f  = dataRootRes + "/" + fn;
        if (File.Exists (f)) {
            byte[] datas = File.ReadAllBytes (f);
            if(datas!=null)
            {
                Debug.Log ("LoadFromResourceToBinary.FileName= "  + f);
                return datas;
            }
        } 
        Debug.Log("LoadFromResourceToBinary.NotFileName= "  + f);
        return null;
    }
    
    /// <summary>
    /// Loads an asset of type T from the bundle named after fn's directory, returning null when the
    /// bundle or asset is missing or of another type.
    /// </summary>
    public static T LoadFromBundleToType<T>(string fn) where T:class
    {
        string dn = Path.GetDirectoryName (fn);
        string f  = Path.GetFileNameWithoutExtension (fn);
        string fs =  dataRoot + "/" + dn + ".unity3d";
        Debug.Log ("LoadFromBundleToType.Unity3d= " + fs);
        if (File.Exists (fs)) {
            AssetBundle ab=AssetBundle.CreateFromFile (fs);
            if(ab!=null)
            {
                T data=ab.LoadAsset(f) as T;
                if(data!=null)
                {
                    Debug.Log ("LoadFromBundleToType.FileName= "  + f);
                    // Unload(false) frees the bundle but keeps assets already loaded from it, so
                    // the returned object stays usable after this call.
                    ab.Unload(false);
                    return data;
                }
                ab.Unload(false);
            }
        } 
        Debug.Log("LoadFromBundleToType.NotFileName= "  + f);
        return default(T);
    
    }
    
    public static T LoadFromResourceToType<T>(string fn) where T:class
    {
        return default(T);
    }
    
    /// <summary>
    /// md picks the source: true selects the resource loader, and false selects the bundle loader.
    /// </summary>
    public static T Load<T>(string fn,bool md)where T:class
    {
        if (md) {
            return LoadFromResourceToType<T>(fn);
        }else {
            return LoadFromBundleToType<T>(fn);
        }
    }
    
    
    /// <summary>
    /// Restores an object graph written by SaveToBinaryFile, or returns null when no file exists at
    /// path.
    /// </summary>
    public static object LoadFromBinaryFile(string path)
    {
        if (File.Exists (path)) {
            // 通过二进制的方式打开
            FileStream file = new FileStream(path,FileMode.Open,FileAccess.Read);
            // 创建一个二进制格式化器对象
            BinaryFormatter formatter=new BinaryFormatter();
            // 通过二进制格式化器对象，的反序列化方法，将文件数据还原为对象。
            object data = formatter.Deserialize(file);
            // 关闭文件
            file.Close();
            Debug.Log("LoadFromBinaryFile(" + path + ")+ " + data );
            return data;
        }
        return null;
    }
    
    public static T LoadFromBinaryFile<T>(string path) where  T: class 
    {
        if (File.Exists (path)) {
            // 通过二进制的方式打开
            FileStream file = new FileStream(path,FileMode.Open,FileAccess.Read);
            // 创建一个二进制格式化器对象
            BinaryFormatter formatter=new BinaryFormatter();
            // 通过二进制格式化器对象，的反序列化方法，将文件数据还原为对象。
            object data = formatter.Deserialize(file);
            // 关闭文件
            file.Close();
            Debug.Log("LoadFromBinaryFile(" + path + ")+ " + data );
            // The cast throws InvalidCastException if the stored object is not a T.
            return (T)data;
        }
        return null;
    }
    
    /// <summary>
    /// FileMode.Create replaces any existing file at path, and BinaryFormatter requires obj and
    /// everything it references to be serializable.
    /// </summary>
    public static void SaveToBinaryFile(object obj, string path)
    {
        // 将对象保存至本地硬盘之中
        // 通过二进制的方式创建文件
        FileStream file = new FileStream(path,FileMode.Create,FileAccess.Write);
        // 创建一个二进制格式化器对象
        BinaryFormatter format=new BinaryFormatter();
        // 通过二进制格式化器对象，的序列化方法，将对象转换为二进制数据，然后
        // 通过file写入文件中
        format.Serialize(file,obj);
        // 关闭文件
        file.Close();
        Debug.Log("SaveToBinaryFile(" + path + ")+ " + obj );
    }
    
    public static object LoadFromBinaryResources(string path)
    {
        // Resources.Load takes a path relative to a Resources folder and without the file
        // extension, and the cast requires the asset to be a TextAsset.
        TextAsset bin=(TextAsset)Resources.Load(path);
        // bin中为加载到的所有数据，还原为对象时不可以直接还原。
        // 需要先转换为一个内存流，然后通过反序列化转换为对象。
        MemoryStream file = new MemoryStream(bin.bytes);
        BinaryFormatter format=new BinaryFormatter();
        object data = format.Deserialize(file);
        file.Close();
        Debug.Log("LoadFromBinaryResources(" + path + ")+ " + data );
        
        return data;
    }
    
    public static T LoadFromBinaryResources<T>(string path)  where T:class
    {
        TextAsset bin=(TextAsset)Resources.Load(path);
        // bin中为加载到的所有数据，还原为对象时不可以直接还原。
        // 需要先转换为一个内存流，然后通过反序列化转换为对象。
        MemoryStream file = new MemoryStream(bin.bytes);
        BinaryFormatter format=new BinaryFormatter();
        object data = format.Deserialize(file);
        file.Close();
        Debug.Log("LoadFromBinaryResources(" + path + ")+ " + data );
        
        return (T)data;
    }
    
    
    /// <summary>
    /// Writes obj as JSON through LitJson and overwrites any existing file at path.
    /// </summary>
    public static void SaveToJson(object obj,string path)
    {
        //用litjson方法进行序列化这个类
        string jsonData = JsonMapper.ToJson (obj);
        File.WriteAllText (path, jsonData);
        Debug.Log("SaveToJson(" + path + ")+ " + obj );
    }
    
    public static T LoadFromJson<T>(string path)   where T:class
    {
        string json = File.ReadAllText (path);
        Debug.Log (json);
        T data = JsonMapper.ToObject<T> (json);
        Debug.Log("LoadFromJson(" + path + ")+ " + data );
        return data;
    }
    
    /// <summary>
    /// The file must hold a top-level JSON array whose elements map onto T.
    /// </summary>
    public static List<T> LoadFromJsonList<T>(string path)   where T:class
    {
        string json = File.ReadAllText (path);
        Debug.Log (json);
        List<T> data = JsonMapper.ToObject<List<T>> (json);
        Debug.Log("LoadFromJson(" + path + ")+ " + data );
        return data;
    }
    
    
}
