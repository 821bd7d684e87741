/*
 * Skill palette of eleven SkillList slots. CountType scans slots 0 to 6 and CountType2 scans slots
 * 7 onward, where slot 8 is listed outside the type grouping. Types 0–1, 2–3 and 4–5 form groups
 * 0, 1 and 2. The counting, strongest-attack and random-selection methods all build on those
 * groups. Skill data missing from a copied slot is looked up by id in
 * gameDatas.Instance.userData.SkillData.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class Palette		// スキルパレット
{
    public List<SkillList> skills;		// スキル並び順

    static private System.Predicate<SkillEffect> pd;
    static private System.Predicate<SkillEffect> pe;
    static private System.Predicate<SkillEffect> pf;

    /// <summary>
    /// Exactly eleven empty slots; CountType indexes 0 to 6 without a bounds check, so at least
    /// seven are needed.
    /// </summary>
    public Palette()
    {
        skills = new List<SkillList>()
        {
            new SkillList(),
            new SkillList(),
            new SkillList(),
            new SkillList(),
            new SkillList(),
            new SkillList(),
            new SkillList(),
            new SkillList(),
            new SkillList(),
            new SkillList(),
            new SkillList()
        };
    }

    /// <summary>
    /// After cloning, slots that have an id but no skill data are re-linked by id; List.Find leaves
    /// skillData null if nothing matches. Set does the same.
    /// </summary>
    public Palette(Palette dat){
		skills = CloneObj.CloneObject( dat.skills );
		foreach( SkillList sl in skills ){
			if( sl.id > -1 && sl.skillData == null ) {
				sl.skillData = sdat.Find( a => a.id == sl.id );
			}
		}
	}

	List<SkillDataSet> sdat { get { return gameDatas.Instance.userData.SkillData; } }

    public void Set(Palette dat)
	{
		skills = CloneObj.CloneObject( dat.skills );
		foreach( SkillList sl in skills ){
			if( sl.id > -1 && sl.skillData == null ) {
				sl.skillData = sdat.Find( a => a.id == sl.id );
			}
		}
	}

    /// <summary>
    /// pidx outside 0..Count-1 is ignored; the slot's id is not checked before RecastSet is called.
    /// </summary>
    public void SetRecast(int pidx)
    {
        if (pidx > -1 && pidx < skills.Count)
        {
            skills[pidx].skillData.RecastSet();
            Debug.Log("SetRecast    skills["+ pidx + "].skillData.id=" + skills[pidx].skillData.id + "    【"
                + skills[pidx].skillData.name + "】    recast=" + skills[pidx].skillData.recast);
        }
    }

    /// <summary>
    /// Slots with an id below 0 are skipped, so cleared slots are not counted down.
    /// </summary>
    public void DecRecast()
    {
        for (int i = 0; i < skills.Count; i++)
        {
            if (skills[i].id > -1)
            {
                skills[i].skillData.RecastDec();
            }
        }
    }

    /// <summary>
    /// CheckUse runs before the id test, so even empty slots need skill data. Types outside 0–5 are
    /// ignored. sw 10 returns the three counts, sw 0 to 2 returns that group's slot indices, and
    /// any other sw returns an empty list. Example: usable slots 0 (type 1), 3 (type 4) and 5 (type
    /// 0) give [2, 0, 1] for sw 10 and [0, 5] for sw 0.
    /// </summary>
    public List<int> CountType(int sw)
    {
        List<int> rsults = new List<int>()
        {
            0,0,0
        };

        List<int> results = new List<int>();

        for (int i = 0; i < 7; i++)
        {
            if(skills[i].skillData.CheckUse() == false) { continue;}//◆未習得ならスキップ
            if (skills[i].id > -1)
            {
                switch (skills[i].skillData.type)
                {
                    case 0:
                    case 1:
                        rsults[0]++;
                        if (sw == 0) {results.Add(i);}
                        break;
                    case 2:
                    case 3:
                        rsults[1]++;
                        if (sw == 1) { results.Add(i); }
                        break;
                    case 4:
                    case 5:
                        rsults[2]++;
                        if (sw == 2) { results.Add(i); }
                        break;
                }
            }
        }
        return sw == 10 ? rsults : results;
    }

    /// <summary>
    /// Same grouping over slots 7 to the end, except that a usable slot 8 is added to the index
    /// list for any sw and never counted in the totals.
    /// </summary>
    public List<int> CountType2(int sw,int attid)
    {
        List<int> rsults = new List<int>()
        {
            0,0,0
        };

        List<int> results = new List<int>();

        for (int i = 7; i < skills.Count; i++)
        {
            if (skills[i].skillData.CheckUse() == false) { continue; }//◆未習得ならスキップ
            if (skills[i].id > -1)
            {
                if(i != 8)      //　スキル:挑発は除く
                {
                    switch (skills[i].skillData.type)
                    {
                        case 0:
                        case 1:
                            rsults[0]++;
                            if (sw == 0) { results.Add(i); }
                            break;
                        case 2:
                        case 3:
                            rsults[1]++;
                            if (sw == 1) { results.Add(i); }
                            break;
                        case 4:
                        case 5:
                            rsults[2]++;
                            if (sw == 2) { results.Add(i); }
                            break;
                    }
                }
                else
                {
                    results.Add(i);
                }
            }
        }
        return sw == 10 ? rsults : results;
    }

    /// <summary>
    /// Returns -1 when typ is not 0, 1 or 2.
    /// </summary>
    public int GetTypeCount(int typ)
    {
        List<int> rslt = CountType(10);
        return (typ >= 0 && typ < 3) ? rslt[typ] : -1;
    }

    /// <summary>
    /// Picks the group with the highest count; ties favour group 0 over the others and group 1 over
    /// 2. Example: [2, 2, 1] gives 0, [0, 3, 3] gives 1, [1, 0, 4] gives 2.
    /// </summary>
    public int GetActType()
    {
        List<int> rslt = CountType(10);
        return rslt[0] < rslt[1] ? (rslt[2] <= rslt[1] ? 1 : 2) : rslt[0] < rslt[2] ? 2 : 0;
    }

    public List<int> GetTypeIndex(int typ)
    {
        return CountType(typ);
    }

    /// <summary>
    /// Matches on skillData.id rather than the slot id, so a slot cleared by PaletteDel can still
    /// match.
    /// </summary>
    public SkillDataSet GetSkill(int skid)
    {
        SkillList rslt = skills.Find(a => a.skillData.id == skid);
        return rslt != null && rslt.skillData.CheckUse() ? rslt.skillData : null;
    }

    /// <summary>
    /// Picks the usable group-0 slot among 0 to 6 that has the highest AT001 power and whose useMP
    /// times rate fits in nowMP. The best value starts at 0 and must be beaten strictly, so zero
    /// power never wins and ties keep the earlier slot.
    /// </summary>
    public int GetAttackPowerMax(int nowMP,int rate)
    {
        int ret = -1;
        int pw = 0;
        List<int> atSkill = GetTypeIndex(0);
        for (int i = 0; i < atSkill.Count; i++)
        {
            if (skills[atSkill[i]].skillData.CheckUse() == false) { Debug.Log("現在使用できない　recast中"); continue; }//◆未習得ならスキップ

            SkillEffect se = skills[atSkill[i]].skillData.effect.Find(a => a.id == "AT001");
            if (se != null && pw < se.power )
            {
                if (skills[atSkill[i]].skillData.useMP * rate <= nowMP)
                {
                    ret = skills[atSkill[i]].id;
                    pw = se.power;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Scores by AT001 power times hit and adds a scope test: scope 0 accepts any scp, otherwise
    /// the two must share a bit. Example: scope 6 passes for scp 4 but fails for scp 1.
    /// </summary>
    public int GetAttackPowerMax(int nowMP, int rate,int scp)
    {
        int ret = -1;
        int pw = 0;
        List<int> atSkill = GetTypeIndex(0);
        for (int i = 0; i < atSkill.Count; i++)
        {
            SkillDataSet sd = skills[atSkill[i]].skillData;
            if (sd.CheckUse() == false) { Debug.Log("現在使用できない　recast中"); continue; }//◆未習得ならスキップ

            SkillEffect se = sd.effect.Find(a => a.id == "AT001");
            if (se != null && pw < se.power * sd.hit)
            {
                if (sd.useMP * rate <= nowMP)
                {
                    if (sd.scope == 0 || (sd.scope > 0 && (sd.scope & scp) > 0))
                    {
                        ret = skills[atSkill[i]].id;
                        pw = se.power * sd.hit;
                    }
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Returns [skill id, score] as floats, or [-1, 0] when nothing qualifies. Resistance scales
    /// the score: power 20, hit 3 and rst 25 give 20 * 3 * 0.75 = 45. rst needs an entry at each
    /// candidate's attribute index.
    /// </summary>
    public List<float> GetAttackPowerMax(int nowMP, int rate, int scp,List<int> rst)
    {
        List<float> ret = new List<float>()
        {
            -1,
            0
        };
        Debug.Log("GetAttackPowerMax("+nowMP+", "+rate + ", " + scp+")");
        List<int> atSkill = GetTypeIndex(0);
        Debug.Log("attSkill.Count = " + atSkill.Count);
        for (int i = 0; i < atSkill.Count; i++)
        {
            SkillDataSet sd = skills[atSkill[i]].skillData;
            Debug.Log("attSkill[" + i + "].SkillID = " + skills[atSkill[i]].id);
            if (sd.CheckUse() == false) { Debug.Log("現在使用できない　recast中"); continue; }//◆未習得ならスキップ

            SkillEffect se = sd.effect.Find(a => a.id == "AT001");
            if (se != null)     // 基本攻撃力尊効果計算
            {
                float pw = (float)se.power * (float)sd.hit * ((100f - rst[sd.attribute]) / 100f);   // 属性補正を追加して比較
                Debug.Log("!!!!  AT001  !!!!    se.power(" + se.power + ") * sd.hit(" + sd.hit + ") * rst["+ sd.attribute +"]("+ rst[sd.attribute] + ") = "+ pw +"    sd.useMP = "+ sd.useMP);
                if (ret[1] < pw)    //　攻撃力判定
                {
                    if (sd.useMP * rate <= nowMP)   //　MP判定
                    {
                        if (sd.scope == 0 || (sd.scope > 0 && (sd.scope & scp) > 0))
                        {
                            ret[0] = skills[atSkill[i]].id;
                            ret[1] = pw; 
                        }
                    }
                }
            }

            if( se == null )
            {
                Debug.Log("se = null  " + se);
            }
            else
            {
                Debug.Log("se = " +se.id);
            }
        }

        return ret;
    }

    /// <summary>
    /// Returns the skill id of the first slot SelectSkill yields from the group-0 slots 0 to 6, or
    /// -1 when it yields none.
    /// </summary>
    public int SetRandomSkillAttack(int nowmp,int rate)     // 行動開始時のスキルをセットする 攻撃する相手がいないことが確定している状態
    {
        List<int> lst = new List<int>();
        lst.AddRange(CountType(0));     //  Atack

        List<int>lr = SelectSkill(1,nowmp,rate,lst);
        return lr.Count > 0 ? skills[lr[0]].id : -1;
    }

    /// <summary>
    /// Candidates are gathered only if a usable slot whose skillData.id equals attid exists;
    /// otherwise SelectSkill gets an empty list.
    /// </summary>
    public List<int> SetRandomSkill(int s,int attid,int nowmp, int rate)      //  行動開始時のスキルをセットする
    {
        List<int> lst = new List<int> ();

        SkillList sl = skills.Find(a => a.skillData.id == attid);   // 登録したスキルを探す
        if (sl != null && sl.skillData.CheckUse())
        {

            // t is a bit mask: attid -1 sets both bits, type 0 or 1 sets bit 1 (group 0), and any
            // other type sets bit 2 (group 2). Group 1 is never offered, and with both bits set
            // slot 8 is listed once per CountType2 call.
            int t = attid == -1 ? 3 : (sl.skillData.type < 2 ? 1 : 2);    // 攻撃・回復の判定


            if ((t & 1) > 0)    // 物理の中から選ぶ
            {
                lst.AddRange(CountType(0));     // Atack
                lst.AddRange(CountType2(0, attid));     // Atack  挑発は別に追加
            }
			if( (t & 2) > 0 )	// 魔法の中から選ぶ
			{
                lst.AddRange(CountType(2));     //  Magic
                lst.AddRange(CountType2(2, attid)); //  Magic  挑発は別に追加
            }
        }

        return SelectSkill(s,nowmp,rate,lst);
    }
    
    /// <summary>
    /// Each usable slot whose useMP times rate fits in nowmp is added with the same weight, 10.
    /// </summary>
    public List<int> SelectSkill(int s,int nowmp,int rate,List<int> lst)
    {
        NTRandomSelect nr = new NTRandomSelect();

        for (int i = 0; i < lst.Count; i++)
        {
            if(skills[lst[i]].skillData.CheckUse() == false) { continue;}//◆未習得ならスキップ
            if (skills[lst[i]].skillData.useMP * rate <= nowmp)
            {
                nr.Add(lst[i], 10);
            }
        }

        return nr.Gets(s,nowmp);
    }

    /// <summary>
    /// If another slot already holds skillid, the two slots swap; sw keeps idx's old id and data
    /// reference before idx is overwritten. Example: [A, B, C] with PaletteSet(0, C's id) becomes
    /// [C, B, A]. If no slot holds skillid, idx is simply overwritten.
    /// </summary>
    public void PaletteSet(int idx,int skillid)
    {
        SkillList sw = new SkillList();
        if (idx < skills.Count)
        {
            int i;
            for (i = 0; i < skills.Count; i++)
            {
                if (skills[i].id == skillid)
                {
                    if (idx != i)
                    {
                        sw.Set(skills[idx]);
                        skills[idx].Set(sdat.Find(a => a.id == skillid));
                        skills[i].Set(sw);
                    }
                    break;
                }
            }

            if (i >= skills.Count)
            {
                skills[idx].Set(sdat.Find(a => a.id == skillid));
            }
        }
    }

	/// <summary>
	/// Same placement and swap as the id overload, but uses dat directly instead of a lookup.
	/// </summary>
	public void PaletteSet( int idx, SkillDataSet dat )
    {
        SkillList sw = new SkillList();
        if (idx < skills.Count)
        {
            int i;
            for (i = 0; i < skills.Count; i++)
            {
                if (skills[i].id == dat.id)
                {
                    if (idx != i)
                    {
                        sw.Set(skills[idx]);
                        skills[idx].Set(dat);
                        skills[i].Set(sw);
                    }
                    break;
                }
            }

            if (i >= skills.Count)
            {
                skills[idx].Set(dat);
            }
        }
    }

    /// <summary>
    /// Only the id is reset, and the skillData reference stays, so scans that call CheckUse still
    /// read it.
    /// </summary>
    public void PaletteDel(int idx)
    {
        if (idx < skills.Count)
        {
            skills[idx].Clear();
        }
    }

}
