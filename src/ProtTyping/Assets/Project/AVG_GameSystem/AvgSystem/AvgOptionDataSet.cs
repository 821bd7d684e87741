/*
 * Holds the adventure-playback options as one serializable set: window opacity, skip and auto
 * settings, text speed, scene-skip levels with their tag prefixes, and directory names. The
 * constructor calls ResetValue for defaults, and SetValueEnable pushes the window opacity to the
 * player object in the scene.
 */
using UnityEngine;

[System.Serializable]
public class AvgOptionDataSet : IOptionDataSetBase
{

    public float windowAlpha;

    public bool skipMode;
    public bool skipModeType;
    public bool skipModeSelect;
    public bool skipModeScene;

    public bool autoMode;
    public float autoModeTime;

    public float textSpeeds = 1.0f;


    /// <summary>
    /// Scene-skip levels read by avgDataControlSystem.sceneSkipCheck. 0 is off, 1 matches tags
    /// containing the save prefix, and above 1 matches tags already in the scene log.
    /// </summary>
    public int sceneSkipS;
    public int sceneSkipH;
    public bool sceneSkipT;
    public string sceneSkipSaveS = "S_";
    public string sceneSkipSaveH = "H_";
    public string sceneSkipTag = "@_ex";


    public string savedImageDir = "advEvents";
    public string loadDataDir = "scenario";




    public AvgOptionDataSet()
    {
        ResetValue();
    }

    /// <summary>
    /// 対象値を初期化する
    /// </summary>
    public void ResetValue()
    {
        // Only the numeric and flag options are reset here; the prefix, tag and directory strings
        // keep their current values.
        windowAlpha = 1.0f;
        skipMode = false;
        skipModeType = false;
        skipModeSelect = false;
        skipModeScene = true;
        autoMode = false;
        autoModeTime = 2f;
        textSpeeds = 1.0f;

        sceneSkipS = 0;
        sceneSkipH = 0;
        sceneSkipT = false;
    }


    /// <summary>
    /// オプション設定値の反映
    /// </summary>
    public void SetValueEnable()
    {
        // If no object named avgPlayer exists, no option is applied.
        GameObject obj = GameObject.Find("avgPlayer");
        if (obj != null)
        {
            AvgSystem.AvgDataControl adc = obj.GetComponent<AvgSystem.AvgDataControl>();
            adc.avgUiBase.SetWindowAlpha(windowAlpha);
        }


    }








}
