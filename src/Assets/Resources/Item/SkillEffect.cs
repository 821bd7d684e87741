using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class SkillEffect    // スキルの効果
{
    public string name;
    public string id;
    public int power;
    public int growth;



     static private Dictionary<string, int> pb;

    public SkillEffect()
    {
        name = string.Empty;
        id = string.Empty;
        power = 0;
        growth = 0;
    }

    public SkillEffect(SkillEffect dat)
    {
        name = dat.name;
        id = dat.id;
        power = dat.power;
        growth = dat.growth;
    }

    public SkillEffect(string nam, string sid, int pow, int gro)
    {
        this.name = nam;
        this.id = sid;
        this.power = pow;
        this.growth = gro;
    }

    public void Set(SkillEffect dat)
    {
        name = dat.name;
        id = dat.id;
        power = dat.power;
        growth = dat.growth;
    }

    // 現在値を返す
    public int GetPower(int lv)
    {
        // Linear in level. For example, power 10, growth 3, lv 4 gives 10 + 12 = 22.
        return power + growth * lv;
    }

    // skill効果のターン値を返す
    // 残りターンのみなのでここでターン計算をすると計算が２回行われるため注意が必要
    public int GetRemain(float accuracy)
    {
        // Ids not listed below fall through and return 0.
        int rem = 0;

        switch (id)
        {
			// 睡眠、麻痺　毒　暗闇　混乱　魅了　禁魔　放心　恐怖
			// parameter残存効果値
            case "DE001":    // 睡眠
			case "DE002":    // 麻痺
            case "DE003":    // 毒
            case "DE004":    // 暗闇
            case "DE005":    // 混乱
            case "DE006":    // 魅了
            case "DE007":    // 禁魔
            case "DE008":    // 放心
            case "DE009":    // 恐怖
            case "DE000":    // KO
            case "DE011":    // 業炎付着
            case "DE012":    // 石化
            case "DE017":    // 暴風付着
            case "DE018":    // 鎮静
            case "DE019":    // 倦怠
            case "DE020":    // 凍結
            case "DE030":    // 魔喰い付着
            case "DE031":    // 石膏
                // accuracyの1/2乗+1ターン継続する
                rem = (int)Mathf.Sqrt(accuracy) + 1;
                break;
            case "DE013":	// 気絶付着
                // １～２ターン継続させる
                rem = Random.Range(1, 3);
                break;
			// 不死　無敵 受け流し　oneターン消費系
            case "DE014":	// 不死
            case "DE016":	// 無敵
            case "DE023":	// 受け流し
                // parameter 戦闘終了まで継続
                rem = -1;
                break;
            case "DE015":	// 聖域
            case "DE022":	// 避復準備
                // parameter 効果侵入防止
                rem = power;
                break;
            case "DE021":	// かばう
                // parameter/4+1 ターン継続させる
                rem = power / 4 + 1;
                break;
            case "DE024":	// 物理吸収
            case "DE025":	// 魔法吸収
            case "DE026":	// 物理反射
            case "DE027":	// 魔法反射
            case "DE028":	// フィールド
                rem = 1;
                break;
            case "DE029":	// 捨て身
                // Integer division: any power below 10 gives 0 turns.
                rem = power / 10;	// 敵の攻撃を防ぐターン数
                break;
        }
        return rem;
    }

}
