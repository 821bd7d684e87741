/*
 * Loads bytes, text, typed Unity objects, JSON data and PNG sprites from a source chosen by
 * LoadType. LoadBytes, LoadText and Load dispatch to per-source helpers, and each helper returns
 * null when its source has nothing. Bundle lookups turn a path's directory into a .unity3d file
 * under streaming assets and its file name into an asset name. Resources lookups strip the
 * extension. The Auto mode tries the sources in a fixed order. The sprite helpers create a fresh
 * texture per image and destroy the old texture when swapping, so a sprite they produce belongs to
 * the caller until DestroySprite frees its texture.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using LitJson;
using System.Collections.Generic;

public class binaryLoad  {

    
    /// <summary>
    /// Selects where a load looks. The comments on the entries give the root folder each one maps
    /// to.
    /// </summary>
    public enum LoadType
    {
        GameBundles,//Application.dataPath + "/GameBundles"
        AssetBundle,//Application.streamingAssetsPath + "/"
        Resources,
        GameResource, //Path.GetDirectoryName (Application.dataPath) + "/GameResource"
        StreamingAssets, //Application.streamingAssetsPath + "/"
        /// <summary>
        /// Tries an asset bundle first, then Resources. For bytes and text only, it finally tries a
        /// loose file under GameResource.
        /// </summary>
        Auto,
    }
    
    //Path.GetDirectoryName (Application.dataPath) + "/GameResource";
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
        get { return Application.dataPath + "/GameBundles"; }
    }
    public static string dataRootAsA
    {
        // Project-relative form of the bundle folder, as opposed to dataRootAs, which is absolute
        // under Application.dataPath.
        get { return "Assets/GameBundles"; }
    }
    /// <summary>
    /// Returns a text asset's bytes from the bundle named after fn's directory, e.g.
    /// "cfg/items.bytes" reads asset "items" from dataRoot + "/cfg.unity3d", or null if anything is
    /// missing.
    /// </summary>
    public static byte[] LoadFromAssetBundleToBinary(string fn)
    {
        string f  = Path.GetFileNameWithoutExtension (fn);
        string fs = dataRoot + "/" + Path.GetDirectoryName (fn) + ".unity3d";
        Debug.Log ("LoadFromBundleToBinary.Unity3d= " + fs);
        byte[] result = null;
        if (File.Exists (fs)) {
            AssetBundle ab=AssetBundle.CreateFromFile (fs);
            if(ab!=null)
            {
                TextAsset ta=ab.LoadAsset(f) as TextAsset;
                if(ta!=null)
                {
                    Debug.Log ("LoadFromAssetBundleToBinary= "  + f);
                    result = ta.bytes;
                }
                // Unload(false) keeps the loaded TextAsset alive after the bundle is released, so
                // the bytes taken from it remain valid.
                ab.Unload(false);
            }
        }else {
            Debug.Log("!LoadFromAssetBundleToBinary= "  + fs);
        }
        return result;
    }
    
    /// <summary>
    /// Joins path and fn with "/" and reads the whole file, returning null when it does not exist.
    /// </summary>
    public static byte[] LoadFromReadAllBytesToBinary(string path,string fn)
    {
        string f  = path + "/" + fn;
        byte[] result = null;
        if (File.Exists (f)) {
            byte[] datas = File.ReadAllBytes (f);
            if(datas!=null)
            {
                Debug.Log ("LoadFromReadAllBytesToBinary= "  + f);
                result = datas;
            }
        }else{
            Debug.Log ("!LoadFromReadAllBytesToBinary= "  + f);
        }
        return result;
    }
    
    public static byte[] LoadFromGameBundlesToBinary(string fn)
    {
        
        return null;
    }
    
    
    /// <summary>
    /// Reads raw bytes of fn from the source md names, and yields null when that source has no such
    /// file.
    /// </summary>
    public static byte[] LoadBytes(string fn,LoadType md)
    {
        switch (md) {
        case LoadType.GameBundles:
            return  LoadFromGameBundlesToBinary (fn);
        case LoadType.AssetBundle:
            return LoadFromAssetBundleToBinary (fn);
        case LoadType.Resources:
            // The Resources case loads fn as a TextAsset with its extension stripped and hands
            // back that asset's bytes.
            TextAsset tr1=LoadFromResourcesToType<TextAsset>(fn);
            if(tr1!=null){return tr1.bytes;}
            return null;
        case LoadType.GameResource:
            return LoadFromReadAllBytesToBinary (dataRootRes,fn);
        case LoadType.StreamingAssets:
            return LoadFromReadAllBytesToBinary (dataRoot,fn);
        case LoadType.Auto:
            // Auto stops at the first source that returns data: bundle, then Resources, then
            // GameResource on disk.
            byte[] ta1=LoadFromAssetBundleToBinary(fn);
            if(ta1!=null){return ta1;}
            TextAsset ta2=LoadFromResourcesToType<TextAsset>(fn);
            if(ta2!=null){return ta2.bytes;}
            return LoadFromReadAllBytesToBinary (dataRootRes,fn);
        }
        // Reached only for a LoadType value that no case handles.
        return null;
    }
    
    
    /// <summary>
    /// Text counterpart of LoadFromReadAllBytesToBinary: it reads ph + "/" + fn as a string, or
    /// returns null if the file is missing.
    /// </summary>
    public static string LoadFromAnyToText(string ph,string fn)
    {
        string f  = ph + "/" + fn;
        if (File.Exists (f)) {
            string text = File.ReadAllText(f);
            if(text!=null)
            {
                Debug.Log ("LoadFromAnyToText= "  + f);
                return text;
            }
        } 
        Debug.Log("!LoadFromAnyToText= "  + f);
        return null;
    }
    
    /// <summary>
    /// Same source dispatch as LoadBytes, but it returns the text of a TextAsset or of a file
    /// instead of bytes.
    /// </summary>
    public static string LoadText(string fn,LoadType md)
    {
        switch (md) {
        case LoadType.GameBundles:
            TextAsset tg1= LoadFromGameBundlesToType<TextAsset>(fn);
            if(tg1 !=null){return tg1.text;}
            return null;
        case LoadType.AssetBundle:
            TextAsset ta1= LoadFromAssetBundleToType<TextAsset>(fn);
            if(ta1 !=null){return ta1.text;}
            return null;
        case LoadType.Resources:
            TextAsset tr1= LoadFromResourcesToType<TextAsset>(fn);
            if(tr1 !=null){return tr1.text;}
            return null;
        case LoadType.GameResource:
            return LoadFromAnyToText(dataRootRes,fn);
        case LoadType.StreamingAssets:
            return LoadFromAnyToText(dataRoot,fn);
        case LoadType.Auto:
            TextAsset t0=null;
            t0= LoadFromAssetBundleToType<TextAsset>(fn);
            if(t0 !=null){return t0.text;}
            t0= LoadFromResourcesToType<TextAsset>(fn);
            if(t0 !=null){return t0.text;}
            return LoadFromAnyToText(dataRootRes,fn);
        }
        return null;
    }
    
    
    /// <summary>
    /// Generic bundle lookup behind Load, LoadText and the JSON loaders. It logs the asset name and
    /// bundle path when either the bundle file or the asset is missing.
    /// </summary>
    public static T LoadFromAssetBundleToType<T>(string fn) where T:class
    {
        string f  = Path.GetFileNameWithoutExtension (fn);
        string fs = dataRoot + "/" + Path.GetDirectoryName (fn) + ".unity3d";
        Debug.Log ("LoadFromAssetBundleToType.Unity3d= " + fs);
        T result=default(T);
        if (File.Exists (fs)) {
            AssetBundle ab=AssetBundle.CreateFromFile (fs);
            if(ab!=null)
            {
                // The as cast leaves result null when the asset exists but is not a T, which is
                // reported the same as a missing asset.
                result= ab.LoadAsset(f) as T;
                if(result!=null)
                {
                }else{
                    Debug.Log ("LoadFromAssetBundleToType.not(" + f +")= "  + fs);
                }
                ab.Unload(false);
            }
        } else {
            Debug.Log ("LoadFromAssetBundleToType.not(" + f +")= "  + fs);
        }
        return result;
    }
    
    public static T LoadFromGameBundlesToType<T>(string fn)where T:class
    {
        return  null;
    }
    
    
    /// <summary>
    /// Path.ChangeExtension with null removes the extension, because Resources.Load expects paths
    /// without one: "ui/icon.png" becomes "ui/icon".
    /// </summary>
    public static T LoadFromResourcesToType<T>(string fn) where T:class
    {
        string f = Path.ChangeExtension (fn, null);
        T ta=(Resources.Load (f) as T);
        if(ta!=null)
        {
            
            Debug.Log ("LoadFromResourceToType= "  + f);
            return ta;
        }
        Debug.Log ("LoadFromResourceToType.not= "  + f);
        return default(T);
    }

    /// <summary>
    /// Loads a typed Unity object. GameResource and StreamingAssets are not handled here and fall
    /// through to null, and Auto tries a bundle then Resources.
    /// </summary>
    public static T Load<T>(string fn,LoadType md)where T:class
    {
        switch (md) {
        case LoadType.GameBundles:
            return  LoadFromGameBundlesToType<T>(fn);
        case LoadType.AssetBundle:
            return LoadFromAssetBundleToType<T>(fn);
        case LoadType.Resources:
            return LoadFromResourcesToType<T>(fn);
        case LoadType.Auto:
            T ta1=default(T);
            ta1= LoadFromAssetBundleToType<T>(fn);
            if(ta1 !=null){return ta1;}
            return LoadFromResourcesToType<T>(fn);
        }
        return default(T);
    }
    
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
            return (T)data;
        }
        return null;
    }
    
    /// <summary>
    /// Unlike the other bundle loaders, path is the bundle file itself and fn only names the asset
    /// inside it. The asset's bytes are deserialized with BinaryFormatter, and the result is null
    /// if the file or asset is missing.
    /// </summary>
    public static object LoadFromAssetBundleFile(string path,string fn)
    {
        string fileNameWithoutExtension = Path.GetFileNameWithoutExtension (fn);
        object data = null;
        if (File.Exists (path)) {
            AssetBundle ab=AssetBundle.CreateFromFile (path);
            if(ab!=null)
            {
                TextAsset ta=ab.LoadAsset(fileNameWithoutExtension) as TextAsset;
                if(ta!=null)
                {
                    TextAsset ts =UnityEngine.Object.Instantiate(ta);
                    MemoryStream file = new MemoryStream(ts.bytes);
                    BinaryFormatter format=new BinaryFormatter();
                    data = format.Deserialize(file);
                    file.Close();
                    Debug.Log("LoadFromAssetBundleFile(" + path + ")+ " + data );
                }
                // Unload(true) destroys the assets loaded from the bundle, but the deserialized
                // object is a plain .NET object and is not affected.
                ab.Unload(true);
            }
        }
        return data;
    }
    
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
        T data = JsonMapper.ToObject<T> (json);
        Debug.Log("LoadFromJson(" + path + ")+ " + data );
        return data;
    }
    
    public static List<T> LoadFromJsonList<T>(string path)   where T:class
    {
        string json = File.ReadAllText (path);
        List<T> data = JsonMapper.ToObject<List<T>> (json);
        Debug.Log("LoadFromJson(" + path + ")+ " + data );
        return data;
    }
    
    
    
    
    /// <summary>
    /// Finds the JSON by the type's name: for T named ItemConfig it loads "ItemConfig.json", which
    /// the Resources case turns into "ItemConfig". Only the GameBundles, AssetBundle and Resources
    /// modes are looked up, and any other mode gives no text.
    /// </summary>
    public static T LoadJson<T>(LoadType md)
    {
        string fn = typeof(T).Name + ".json";
        Debug.Log("LoadJson= " + fn );
        TextAsset ta;
        string wh = null;
        switch (md) {
        case LoadType.GameBundles:
            ta=LoadFromGameBundlesToType<TextAsset>(fn);
            if(ta!=null){
                wh=ta.text;}else{wh=null;}
            break;
        case LoadType.AssetBundle:
            ta=LoadFromAssetBundleToType<TextAsset>(fn);
            if(ta!=null){
                wh=ta.text;}else{wh=null;}
            break;
        case LoadType.Resources:
            ta=LoadFromResourcesToType<TextAsset>(fn);
            if(ta!=null){
                wh=ta.text;}else{wh=null;}
            break;
        default:
            wh=null;
            break;
        }

        // With no text found the result is default(T), which is null for reference types but a
        // zero value if T is a struct, since this method has no class constraint.
        T ree=default(T);
        
        if(wh != null) {
            ree = JsonMapper.ToObject<T>(wh);
        }
        return ree;
    }
    
    /// <summary>
    /// Same lookup as LoadJson, but the text must be a JSON array, and the method returns null when
    /// nothing is found.
    /// </summary>
    public static List<T> LoadJsonList<T>(LoadType md)
    {
        string fn = typeof(T).Name + ".json";
        Debug.Log("LoadJson= " + fn );
        TextAsset ta;
        string wh = null;
        switch (md) {
        case LoadType.GameBundles:
            ta=LoadFromGameBundlesToType<TextAsset>(fn);
            if(ta!=null){
                wh=ta.text;}else{wh=null;}
            break;
        case LoadType.AssetBundle:
            ta=LoadFromAssetBundleToType<TextAsset>(fn);
            if(ta!=null){
                wh=ta.text;}else{wh=null;}
            break;
        case LoadType.Resources:
            ta=LoadFromResourcesToType<TextAsset>(fn);
            if(ta!=null){
                wh=ta.text;}else{wh=null;}
            break;
        default:
            wh=null;
            break;
        }
        
        return wh != null ? JsonMapper.ToObject<List<T>>(wh) : null;
    }
    
    /// <summary>
    /// Builds a sprite from path + ".png" loaded through LoadBytes, so path is given without its
    /// extension. It returns null when no bytes are found.
    /// </summary>
    public static Sprite loadPng2Sprite( string path ,float pw,float ph,LoadType md)
    {
        byte[] pdata = LoadBytes (path + ".png", md);
        if (pdata != null) {
            
            // The 64x64 size is only a starting size, because LoadImage resizes the texture to the
            // decoded image's own dimensions.
            Texture2D tex2d = new Texture2D(64, 64, TextureFormat.ARGB32, false);
            
            tex2d.LoadImage(pdata);
            
            tex2d.filterMode = FilterMode.Trilinear;
            
            // The rect spans the whole decoded image, and (pw, ph) is a normalized pivot: (0.5,
            // 0.5) centres it, and (0, 0) puts it at the bottom-left corner.
            Sprite icon = Sprite.Create (tex2d, new Rect (0, 0, tex2d.width, tex2d.height), new Vector2 (pw, ph));
            string spritename = Path.GetFileNameWithoutExtension(path);
            // Naming the sprite after the file lets updatePng2Sprite and updatePng2Image tell
            // whether the renderer already shows this image.
            icon.name = spritename;
            return icon;
        }
        return null;
    }
    
    /// <summary>
    /// Keeps a renderer's sprite in step with an image path. With no sprite, a non-empty path loads
    /// one. An empty path destroys the current texture and clears the sprite. A path with a
    /// different file name swaps the sprite, and the same name leaves it untouched. Only the file
    /// name is compared, so "icons/a" and "other/a" count as the same image.
    /// </summary>
    public static void updatePng2Sprite( SpriteRenderer sr,string image,float pw,float ph,LoadType md)
    {
        if (sr.sprite == null) {
            if (image != string.Empty) { 
                sr.sprite = loadPng2Sprite(image, pw, ph,md);
            }
        }else{
            if (image == string.Empty) { 
                DestroySprite(sr.sprite);
                sr.sprite = null;
                
            }else{
                if (Path.GetFileNameWithoutExtension(image) != sr.sprite.name) { 
                    DestroySprite(sr.sprite);
                    sr.sprite = loadPng2Sprite(image, pw, ph,md);
                }
            }
        }
    }
    
    /// <summary>
    /// Same swap rules as updatePng2Sprite, applied to a UI Image.
    /// </summary>
    public static void updatePng2Image( UnityEngine.UI.Image sr,string image,float pw,float ph,LoadType md)
    {
        if (sr.sprite == null) {
            if (image != string.Empty) { 
                sr.sprite = loadPng2Sprite(image, pw, ph,md);
            }
        }else{
            if (image == string.Empty) { 
                DestroySprite(sr.sprite);
                sr.sprite = null;
                
            }else{
                if (Path.GetFileNameWithoutExtension(image) != sr.sprite.name) { 
                    DestroySprite(sr.sprite);
                    sr.sprite = loadPng2Sprite(image, pw, ph,md);
                }
            }
        }
    }
    
    /// <summary>
    /// Frees the texture behind the renderer's sprite but leaves sr.sprite still assigned.
    /// </summary>
    public static void DestroySpriteRenderer(SpriteRenderer sr)
    {
        if (sr.sprite != null) { 
            DestroySprite (sr.sprite);
        }
    }
    public static void DestroyImage(UnityEngine.UI.Image sr)
    {
        if (sr.sprite != null) { 
            DestroySprite (sr.sprite);
        }
    }
    
    /// <summary>
    /// Destroys only the sprite's texture and not the Sprite object itself. Object.Destroy takes
    /// effect at the end of the current frame.
    /// </summary>
    public static void DestroySprite(Sprite sr)
    {
        if(sr != null&&sr.texture != null)
            UnityEngine.Object.Destroy(sr.texture);
    }
    
}
