/*
 * Serializable groups of UI references for the battle result screen. ResultMembers holds six
 * ResultItems, and each ResultItems gathers one member's images, level, experience and trust
 * texts, experience slider and animation components.
 */
using System;
using UnityEngine.UI;

namespace BattleSystem
{
    //リザルト画面のメンバー6人分
    [Serializable]
    public class ResultMembers
    {
        public ResultItems[] Member = new ResultItems[6];
    }

    //リザルト画面のメンバー1人分の表示
    [Serializable]
    public class ResultItems
    {
        public Image image;
        public Image HeartImage;
        public Image LevelUpImage;
        public Image TrustUpImage;
        public Text Lv;
        public Text EXP;
        public Text Trust;
        public HeartAnim HeartAnim;
        public TrustUpAnim TrustUpAnim;
        public LevelUpAnim LevelUpAnim;
        public Slider EXP_Bar;
    }
}
