/*
 * Serializable records for one adventure-scene cut: images with their moves, lights, the text
 * window, choices, screen effects, audio, animations and event callbacks. Helper serializers for
 * transform, color, light and audio come with them. Each class has a parameterless constructor
 * that leaves no reference field null and a copy constructor that builds new nested objects and
 * lists, so a copy can be edited without changing its source. Every string field starts empty,
 * colors start white and opaque, and scales start at 1.
 */
using System.Collections.Generic;
using UnityEngine;
using AvgSystem;


//画像の表示情報
[System.Serializable]
public class avgViewImageData
{
    public int id;
    public string image;
    public bool enable;
    //ビルボード表示
    public bool bill;
    public TransformSerializer transform;
    public ColorSerializer color;
    //移動情報（先頭が移動開始時の状態）
    public List<avgViewImageMoveData> moveData;

    public avgViewImageData()
    {
        // A new image starts with id 0, disabled, not a billboard, with an empty name, a scale-1
        // transform, opaque white color and no moves.
        image = string.Empty;
        transform = new TransformSerializer();
        color = new ColorSerializer();
        moveData = new List<avgViewImageMoveData>();
    }

    public avgViewImageData(avgViewImageData d)
    {
        id = d.id;
        image = d.image;
        enable = d.enable;
        bill = d.bill;
        // The transform and color are rebuilt rather than shared.
        transform = new TransformSerializer(d.transform);
        color = new ColorSerializer(d.color);
        // Each move is copied on its own, so the copy shares no move with d.
        moveData = new List<avgViewImageMoveData>();
        foreach (avgViewImageMoveData m in d.moveData)
        {
            moveData.Add(new avgViewImageMoveData(m));
        }
    }

    public void clearMove()
    {
        // Removes every move, the start-state entry included.
        moveData.Clear();
    }
}

//ライト設定
[System.Serializable]
public class avgViewLightData
{
    /// <summary>
    /// A point light, left and right spotlights and a directional light, each with its own enable
    /// flag.
    /// </summary>
    public LightSerializer point;
    public LightSerializer spotL;
    public LightSerializer spotR;
    public LightSerializer direct;

    public avgViewLightData()
    {
        // Each light starts disabled at intensity 1, white, with a default transform.
        point = new LightSerializer();
        spotL = new LightSerializer();
        spotR = new LightSerializer();
        direct = new LightSerializer();
    }

    public avgViewLightData(avgViewLightData d)
    {
        // Each light is copied field by field into a new LightSerializer.
        point = new LightSerializer(d.point);
        spotL = new LightSerializer(d.spotL);
        spotR = new LightSerializer(d.spotR);
        direct = new LightSerializer(d.direct);
    }
}

//ウィンドウ表示情報
[System.Serializable]
public class avgViewTextData
{
    public string name;
    public string text;
    public int textsize;
    //1文字毎の待ち（0で一括表示、1で毎フレーム、それ以上は秒+1）
    public float textspeed;
    public ColorSerializer namecolor;
    public ColorSerializer textcolor;
    public string windowimage;
    public string faceimage;
    public bool faceimage_enable;
    public bool fiximage_enable;

    public avgViewTextData()
    {
        name = string.Empty;
        text = string.Empty;
        // Size 24 by default; textspeed starts at 0 and both image flags start off.
        textsize = 24;
        namecolor = new ColorSerializer();
        textcolor = new ColorSerializer();
        windowimage = string.Empty;
        faceimage = string.Empty;
    }

    public avgViewTextData(avgViewTextData d)
    {
        name = d.name;
        text = d.text;
        textsize = d.textsize;
        textspeed = d.textspeed;
        // The colors are rebuilt; the strings are immutable.
        namecolor = new ColorSerializer(d.namecolor);
        textcolor = new ColorSerializer(d.textcolor);
        windowimage = d.windowimage;
        faceimage = d.faceimage;
        faceimage_enable = d.faceimage_enable;
        fiximage_enable = d.fiximage_enable;
    }
}

//選択肢
[System.Serializable]
public class avgViewSelectData
{
    /// <summary>
    /// A new choice starts disabled, with empty text and an empty jump label.
    /// </summary>
    public bool enable;
    public string text;
    public string jumplabel;

    public avgViewSelectData()
    {
        text = string.Empty;
        jumplabel = string.Empty;
    }

    public avgViewSelectData(avgViewSelectData d)
    {
        enable = d.enable;
        text = d.text;
        jumplabel = d.jumplabel;
    }
}

//表示演出
[System.Serializable]
public class avgViewEffectsData
{
    //カメラエフェクト
    public bool cam_efx_enable;
    public bool cam_efx_blur;
    public bool cam_efx_gray;
    public bool cam_efx_sepia;
    public bool cam_efx_glow;
    //画面切り替えのディゾルブ
    public bool fixdis_enabled;
    public float fixdis_time;
    //切り替え画像（空なら画面写し）
    public string fixeffect;

    public avgViewEffectsData()
    {
        // Every effect flag starts off and fixdis_time at 0.
        fixeffect = string.Empty;
    }

    public avgViewEffectsData(avgViewEffectsData d)
    {
        cam_efx_enable = d.cam_efx_enable;
        cam_efx_blur = d.cam_efx_blur;
        cam_efx_gray = d.cam_efx_gray;
        cam_efx_sepia = d.cam_efx_sepia;
        cam_efx_glow = d.cam_efx_glow;
        fixdis_enabled = d.fixdis_enabled;
        fixdis_time = d.fixdis_time;
        fixeffect = d.fixeffect;
    }
}

//音声
[System.Serializable]
public class avgViewAudioData
{
    /// <summary>
    /// One track each for BGM, voice and atoms, plus any number of extra sounds.
    /// </summary>
    public AudioSerializer bgm;
    public AudioSerializer voice;
    public AudioSerializer atoms;
    public List<AudioSerializer> sound;

    public avgViewAudioData()
    {
        bgm = new AudioSerializer();
        voice = new AudioSerializer();
        atoms = new AudioSerializer();
        sound = new List<AudioSerializer>();
    }

    public avgViewAudioData(avgViewAudioData d)
    {
        // Each main track becomes a new AudioSerializer.
        bgm = new AudioSerializer(d.bgm);
        voice = new AudioSerializer(d.voice);
        atoms = new AudioSerializer(d.atoms);
        sound = new List<AudioSerializer>();
        foreach (AudioSerializer s in d.sound)
        {
            // Each extra sound is copied on its own.
            sound.Add(new AudioSerializer(s));
        }
    }
}

//アニメーション演出
[System.Serializable]
public class avgViewAnimeData
{
    public string camera_anime;
    public string bg_anime;
    public string sprite_anime;
    //完了待ち（1:カメラ 2:背景 3:キャラ）
    public int anime_wait;

    public avgViewAnimeData()
    {
        // No animation is set by default, and anime_wait starts at 0.
        camera_anime = string.Empty;
        bg_anime = string.Empty;
        sprite_anime = string.Empty;
    }

    public avgViewAnimeData(avgViewAnimeData d)
    {
        camera_anime = d.camera_anime;
        bg_anime = d.bg_anime;
        sprite_anime = d.sprite_anime;
        anime_wait = d.anime_wait;
    }
}

//イベント呼び出し（AvgEventUserの関数名）
[System.Serializable]
public class avgViewCallbackEventData
{
    public string func;
    public string option;
    //戻り値で選ぶジャンプ先ラベル
    public List<string> label;
    //-1以外なら関数を呼ばずにこの値を返す
    public int testMode;

    public avgViewCallbackEventData()
    {
        func = string.Empty;
        option = string.Empty;
        label = new List<string>();
        // New callbacks call their function, since testMode starts at -1.
        testMode = -1;
    }

    public avgViewCallbackEventData(avgViewCallbackEventData d)
    {
        func = d.func;
        option = d.option;
        // A new list holding the same label strings.
        label = new List<string>(d.label);
        testMode = d.testMode;
    }
}


namespace AvgSystem
{
    //画像の移動情報
    [System.Serializable]
    public class avgViewImageMoveData
    {
        public float moveTime;
        public float moveDelay;
        //AvgMoveHandler.typeString
        public int moveMode;
        //0:なし 1:ループ 2:往復
        public int moveLoop;
        //次のカットへ移動を引き継ぐ
        public bool moveNext;
        //移動開始時の状態
        public TransformSerializer transform;
        public ColorSerializer color;

        public avgViewImageMoveData()
        {
            // Time, delay, mode and loop start at 0 and moveNext off, with a default transform and
            // white color.
            transform = new TransformSerializer();
            color = new ColorSerializer();
        }

        public avgViewImageMoveData(avgViewImageMoveData d)
        {
            moveTime = d.moveTime;
            moveDelay = d.moveDelay;
            moveMode = d.moveMode;
            moveLoop = d.moveLoop;
            moveNext = d.moveNext;
            // The start state is rebuilt, not shared with d.
            transform = new TransformSerializer(d.transform);
            color = new ColorSerializer(d.color);
        }

        public avgViewImageData getAvgViewImageData()
        {
            // A fresh image record carrying copies of this move's transform and color; id, image
            // and flags keep their defaults, and it has no moves.
            avgViewImageData d = new avgViewImageData();
            d.transform = new TransformSerializer(transform);
            d.color = new ColorSerializer(color);
            return d;
        }
    }

    /// <summary>
    /// Transform のSerializer（ローカル値）
    /// </summary>
    [System.Serializable]
    public class TransformSerializer
    {
        public Vector3Serializer position;
        public Vector3Serializer rotation;
        public Vector3Serializer scale;

        public TransformSerializer()
        {
            // Position and rotation start at zero and scale at 1, 1, 1.
            position = new Vector3Serializer();
            rotation = new Vector3Serializer();
            scale = new Vector3Serializer(1.0f, 1.0f, 1.0f);
        }

        public TransformSerializer(TransformSerializer d)
        {
            // Each part goes through Vector3 and becomes a new Vector3Serializer.
            position = new Vector3Serializer(d.position.toVector3());
            rotation = new Vector3Serializer(d.rotation.toVector3());
            scale = new Vector3Serializer(d.scale.toVector3());
        }

        public TransformSerializer(Transform d)
        {
            // Takes local values: localPosition, localEulerAngles in degrees, and localScale.
            position = new Vector3Serializer(d.localPosition);
            rotation = new Vector3Serializer(d.localEulerAngles);
            scale = new Vector3Serializer(d.localScale);
        }
    }

    /// <summary>
    /// Color 構造体のSerializer
    /// </summary>
    [System.Serializable]
    public class ColorSerializer
    {
        public float r, g, b, a;

        public ColorSerializer()
        {
            // White and fully opaque by default.
            r = 1.0f; g = 1.0f; b = 1.0f; a = 1.0f;
        }

        public ColorSerializer(ColorSerializer d)
        {
            r = d.r; g = d.g; b = d.b; a = d.a;
        }

        public Color toColor()
        {
            // The values are passed on as stored, with no clamping here.
            return new Color(r, g, b, a);
        }
    }

    /// <summary>
    /// ライト1灯のSerializer
    /// </summary>
    [System.Serializable]
    public class LightSerializer
    {
        public bool enable;
        public float intensity;
        public ColorSerializer color;
        public TransformSerializer transform;

        public LightSerializer()
        {
            // A new light starts disabled at intensity 1.
            intensity = 1.0f;
            color = new ColorSerializer();
            transform = new TransformSerializer();
        }

        public LightSerializer(LightSerializer d)
        {
            enable = d.enable;
            intensity = d.intensity;
            // Color and transform are rebuilt, so the copy shares nothing with d.
            color = new ColorSerializer(d.color);
            transform = new TransformSerializer(d.transform);
        }
    }

    /// <summary>
    /// 音声1件のSerializer
    /// </summary>
    [System.Serializable]
    public class AudioSerializer
    {
        public string file;
        public float delay;
        //次のカットまで鳴らし続ける（ボイス）
        public bool next;

        public AudioSerializer()
        {
            // Empty file, delay 0 and next off.
            file = string.Empty;
        }

        public AudioSerializer(AudioSerializer d)
        {
            file = d.file;
            delay = d.delay;
            next = d.next;
        }
    }
}
