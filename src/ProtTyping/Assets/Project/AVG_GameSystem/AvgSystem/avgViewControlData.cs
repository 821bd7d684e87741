/*
 * Snapshot of everything one scenario step displays: 3D and 2D backgrounds, main and sub images, a
 * camera-follow target, lights, the message window, choices, effects, audio and fade animation,
 * plus jump and wait data for transitions. The default constructor builds an empty state. The copy
 * constructor deep-copies a state through each part's own copy constructor. clearJump and
 * clearMove reset the transition data and the image movement.
 */
using System.Collections.Generic;
using UnityEngine;



[System.Serializable]
public class avgViewControlData
{
    //3d背景表示
    public avgViewImageData bg3dimage;

    //メイン表示画像
    public List<avgViewImageData> mainimage;

    //副画像表示
    public List<avgViewImageData> subimage;

    //背景画像詳細
    public List<avgViewImageData> bgimage;

    //追従対象画像
    public avgViewImageData camrrapos;

    public int followCamera;

    //ライト設定
    public avgViewLightData lights;


    //ウィンドウ表示を許可するか??
    public bool window_enable;
    //表示するウィンドウ情報
    public avgViewTextData window;




    //選択肢表示を許可するか??
    public bool select_enable;
    //選択肢の表記
    public List<avgViewSelectData> select;



    //表示演出。
    public avgViewEffectsData effect;

    //音声表示リスト
    public avgViewAudioData audio;

    //操作による効果演出を許可するか??
    public bool anime_enable;
    //フェードインアウトの効果演出
    public avgViewAnimeData anime;



    //フェードイベント制御の実行名
    public string labelname;
    //フェード後、移動するシナリオファイル名
    public string jumpfile;
    //フェード後、移動するラベルタグ
    public string jumplabel;
    //フェード後、移動するラベルタグへのオプション値
    public string jumpOtption;
    //イベント処理タグ制御
    public avgViewCallbackEventData preEvent;
    //フェードインイベントまでの待ち時間
    public float preWait;
    //フェード終了後の待ち時間
    public float postWait;

    //フェードイーン用ウェイト中は、キー操作を受けない。
    public bool controlCut;

    public string fileTag;
    public string subTitle;

    public avgViewControlData()
    {
        // bg3dimage and window start null, and clearJump leaves preEvent null, while the other
        // parts are created empty.
        bg3dimage = null;

        mainimage = new List<avgViewImageData>();
        subimage = new List<avgViewImageData>();
        bgimage = new List<avgViewImageData>();
        camrrapos = new avgViewImageData();
        followCamera = 0;


        lights = new avgViewLightData();


        window_enable = false;
        window = null;
        effect = new avgViewEffectsData();
        // clearJump supplies the jump defaults: empty labels and targets, zero waits and a null
        // preEvent.
        clearJump();
        audio = new avgViewAudioData();
        anime_enable = false;
        anime = new avgViewAnimeData();

        select_enable = false;
        select = new List<avgViewSelectData>();

        fileTag = string.Empty;
        subTitle = string.Empty;
        controlCut = false;
    }

    public avgViewControlData(avgViewControlData d)
    {

        // bg3dimage, window, effect, preEvent and anime are copied only when the source has them;
        // otherwise they stay null in the copy.
        if (d.bg3dimage != null)
        {
            bg3dimage = new avgViewImageData(d.bg3dimage);
        }



        //背景詳細からメイン
        bgimage = new List<avgViewImageData>();
        // Image lists are filtered while copying: null entries and entries with an empty image
        // name are dropped. Three main images with one unnamed therefore copy as two.
        foreach (avgViewImageData im in d.bgimage)
        {
            if(im!=null && im.image != string.Empty)
            {
                bgimage.Add(new avgViewImageData(im));
            }
            
        }
        mainimage = new List<avgViewImageData>();
        foreach (avgViewImageData im in d.mainimage)
        {
            if (im != null && im.image != string.Empty)
            {
                mainimage.Add(new avgViewImageData(im));
            }
        }


        subimage = new List<avgViewImageData>();
        foreach (avgViewImageData im in d.subimage)
        {
            if (im != null && im.image != string.Empty)
            {
                subimage.Add(new avgViewImageData(im));
            }
        }


        // camrrapos, lights and audio are copied without a null check, so the source must have
        // them set, as the default constructor does.
        camrrapos = new avgViewImageData(d.camrrapos);
        followCamera = d.followCamera;


        lights = new avgViewLightData(d.lights);

        window_enable = d.window_enable;


        if (d.window!= null)
        {
            window = new avgViewTextData(d.window);
        }
        if (d.effect != null)
        {
            effect = new avgViewEffectsData(d.effect);
        }

        labelname = d.labelname;

        jumpfile = d.jumpfile;
        jumplabel = d.jumplabel;
        jumpOtption = d.jumpOtption;
        preWait = d.preWait;
        postWait = d.postWait;

        if (d.preEvent != null)
        {
            preEvent = new avgViewCallbackEventData(d.preEvent);
        }
        audio = new avgViewAudioData(d.audio);


        // anime_enable is not taken from the source, so every copy starts with it off.
        anime_enable = false;
        if (d.anime != null)
        {
            anime = new avgViewAnimeData(d.anime);
        }

        select_enable = d.select_enable;
        select = new List<avgViewSelectData>();
        // Choices are copied in full and in order; unlike the images, no entry is filtered out.
        for (int i = 0; i < d.select.Count; i++)
        {
            select.Add(new avgViewSelectData(d.select[i]));
        }

        fileTag = d.fileTag;
        subTitle = d.subTitle;
        controlCut = d.controlCut;
    }


    //ジャンプに伴う情報を破棄する
    public void clearJump()
    {
        labelname = string.Empty;
        jumpfile = string.Empty;
        jumplabel = string.Empty;
        jumpOtption = string.Empty;
        preWait = 0;
        postWait = 0;
        preEvent = null;
    }

    /// <summary>
    /// 移動情報をクリアする
    /// </summary>
    public void clearMove()
    {
        //move
        for (int i = 0; i < mainimage.Count; i++)
        {
            // Null slots are skipped, and every other image has its own clearMove called.
            if (mainimage[i] != null)
            {
                mainimage[i].clearMove();
            }
        }
        for (int i = 0; i < subimage.Count; i++)
        {
            if (subimage[i] != null)
            {
                subimage[i].clearMove();
            }
        }
        for (int i = 0; i < bgimage.Count; i++)
        {
            if (bgimage[i] != null)
            {
                bgimage[i].clearMove();
            }
        }

        // camrrapos is cleared without a null check, and bg3dimage is not cleared at all.
        camrrapos.clearMove();
    }


}
