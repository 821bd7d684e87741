/*
 * Tracks guild progress: four rank counters bought with guild points, a top-ten score ranking of
 * Chain entries, and per-mob MobInfo discovery and kill counters. Guild points are derived rather
 * than accumulated: SetGuildPoint takes the square root of a tenth of the game score and subtracts
 * costGP. AddGuildRank adds the price from AddGuildRankPoint to costGP and then bumps the chosen
 * counter, without testing whether that is affordable. CheckAddGuildRank compares guildPoint with
 * that same price. The bonus methods map the counters through fixed formulas, some capped; for
 * example, TGRDrop gives thiefs*7+28 up to 90, so 9 thiefs give 90 rather than 91.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class Chain {
    public int      members	;	// <-　メンバー数
    public int      score	;	// <-　スコア
    //===========================================
    //  Contractor
    //===========================================
    public Chain () {
        members		= 0		;
		score		= 0		;
    }
    //===========================================
    //  copyContractor
    //===========================================
    public Chain ( Chain dat ) {
        members		= dat.members	;
		score		= dat.score		;
    }
    public Chain ( int mem, int sco ) {
        members		= mem			;
		score		= sco			;
    }
    //===========================================
    //  copy
    //===========================================
    public void Set ( Chain dat ) {
		members     = dat.members	;
		score       = dat.score		;
    }
    public void Set ( int mem, int sco ) {
		members     = mem			;
		score       = sco			;
    }
}

[Serializable]
public class GuildRanking {
	public List<Chain>	chain		;
	
    //===========================================
    //  Contractor
    //===========================================
    public GuildRanking () {
        // Starts with ten zero-score entries, and Set(int, int) keeps the length at ten.
        chain		= new List<Chain>(){
        	new Chain(), new Chain(), new Chain(), new Chain(), new Chain(),
        	new Chain(), new Chain(), new Chain(), new Chain(), new Chain(),
        }	;
    }
    //===========================================
    //  copyContractor
    //===========================================
    public GuildRanking ( GuildRanking dat ) {
        chain	= CloneObj.CloneObject<List<Chain>>( dat.chain )	;
		// b.score - a.score puts the highest score first.
		chain.Sort(delegate(Chain a, Chain b) {		//	ソート順入替えてる
			return b.score - a.score;
		});
    }
    //===========================================
    //  copy
    //===========================================
    public void Set ( GuildRanking dat ) {
        chain		= CloneObj.CloneObject<List<Chain>>( dat.chain )	;
		chain.Sort(delegate(Chain a, Chain b) {		//	ソート順入替えてる
			return b.score - a.score;
		});
    }
    public void Set ( int mem, int sco ) {
		chain.Add( new Chain( mem, sco ) )	;
		chain.Sort(delegate(Chain a, Chain b) {		//	ソート順入替えてる
			return b.score - a.score;
		});
		// After the descending sort, the last entry has the lowest score, so removing it keeps the
		// length unchanged. A new score below every existing one is itself removed: if the lowest
		// of ten entries is 50, adding 40 leaves the list as it was.
		chain.RemoveAt( chain.Count - 1 )	;
    }
}

[Serializable]
public class MobInfo {
    public int      mask		;
    public int      entry		;	// <-　発見数
    public int      killed		;	// <-　討伐数
    public int      destruction	;	// <-　討伐数
    //===========================================
    //  Contractor
    //===========================================
    public MobInfo () {
        mask		= 0		;
		entry		= 0		;
		killed		= 0		;
		destruction	= 0		;
    }
    //===========================================
    //  copyContractor
    //===========================================
    public MobInfo ( MobInfo dat ) {
        mask		= dat.mask		;
		entry		= dat.entry		;
		killed		= dat.killed	;
		destruction	= dat.destruction	;
    }
    //===========================================
    //  copy
    //===========================================
    public void Set ( MobInfo dat ) {
        mask		= dat.mask		;
		entry		= dat.entry		;
		killed		= dat.killed	;
		destruction	= dat.destruction	;
    }
    public void Set ( int mas, int ent, int kil, int des ) {
        mask		= mas			;
		entry		= ent			;
		killed		= kil			;
		destruction	= des			;
    }
    /// <summary>
    /// Each call raises entry and recomputes mask. Below 20 gives 1, 20 to 99 gives 2, and 100 or
    /// more gives 3, or keeps 4 if mask was already 4. For example, the twentieth entry sets mask
    /// to 2.
    /// </summary>
    public void IncEntry ()		{ mask = ( (entry += 1) >= 100 )?( mask == 4 )?4:3:( entry >= 20 )?2:1; }
    /// <summary>
    /// killed always increases, but mask moves from 3 to 4 only once killed reaches publicKilling.
    /// Any other mask is left unchanged.
    /// </summary>
    public void IncKilled ( int publicKilling )	{ mask = ( (killed += 1) >= publicKilling && mask == 3 )?4:mask; }
    /// <summary>
    /// This follows the same rule as IncKilled, with a fixed threshold of 10.
    /// </summary>
    public void IncDestruction ()	{ mask = ( (destruction += 1) >= 10 && mask == 3 )?4:mask; }
}

///	<summary>
///	ギルド;
///	</summary>
[Serializable]
public class GuildDataSet {
	public int			fighters	;		//	≪F 0〜9
	public int			thiefs		;		//	≪T	
	public int			clerics		;		//	≪C
	public int			magicians	;		//	≪M
	public int			guildPoint	;		//	≪P		guildRankを上げるときここを減算。
	public int			costGP		;		//	≪P。GPリセットで使う。
	
	public int			itemCounter	;
	public GuildRanking	ranking		;		
	public List<MobInfo>	mobInfo	;		//	drop時の稀少化用。mob数分。

    //===========================================
    //  Contractor
    //===========================================
    public GuildDataSet () {
        fighters	= 0		;
		thiefs		= 0		;
		clerics		= 0		;
		magicians	= 0		;
		guildPoint	= 0		;
		costGP		= 0		;
		itemCounter	= 0		;
		ranking		= new GuildRanking()	;
		mobInfo		= new List<MobInfo>()	;
    }
    //===========================================
    //  copyContractor
    //===========================================
    public GuildDataSet ( GuildDataSet dat ) {
        fighters	= dat.fighters			;
		thiefs		= dat.thiefs			;
		clerics		= dat.clerics			;
		magicians	= dat.magicians			;
		guildPoint	= dat.guildPoint		;
		costGP		= dat.costGP			;
		itemCounter	= dat.itemCounter		;
		// The copy constructor builds a new GuildRanking, while Set below reuses the existing
		// object through ranking.Set. Both re-sort the copied chain.
		ranking		= new GuildRanking( dat.ranking );
		mobInfo		= CloneObj.CloneObject<List<MobInfo>>( dat.mobInfo )	;
    }
    //===========================================
    //  copy
    //===========================================
    public void Set ( GuildDataSet dat ) {
        fighters	= dat.fighters			;
		thiefs		= dat.thiefs			;
		clerics		= dat.clerics			;
		magicians	= dat.magicians			;
		guildPoint	= dat.guildPoint		;
		costGP		= dat.costGP			;
		itemCounter	= dat.itemCounter		;
		ranking.Set( dat.ranking )			;
		mobInfo		= CloneObj.CloneObject<List<MobInfo>>( dat.mobInfo )	;
    }
    
    /// <summary>
    /// Appends siz new MobInfo entries without clearing the list, so calling it twice doubles the
    /// list. A siz of 0 or less adds nothing.
    /// </summary>
    public void MobInfoInit ( int siz ){
    	for ( int i = 0; i < siz; i++ ){
    		mobInfo.Add( new MobInfo() )	;
    	}
    }
    /// <summary>
    /// ギルド付与判定
    /// </summary>
    public bool CheckAddGuildRank( int typ ) {
    	int		work		=	0	;
    	// Types map to counters as 0 fighters, 1 thiefs, 2 clerics and 3 magicians. Any other
    	// value leaves work at 0, so the result is just guildPoint >= 0.
    	switch ( typ ) {
		case 0 :
			work		=	(	AddGuildRankPoint ( fighters )	);
			break;
		case 1 :
			work		=	(	AddGuildRankPoint ( thiefs )	);
			break;
		case 2 :
			work		=	(	AddGuildRankPoint ( clerics )	);
			break;
		case 3 :
			work		=	(	AddGuildRankPoint ( magicians )	);
			break;
    	}
    	
    	return	guildPoint >= work ? true : false;
	}
    /// <summary>
    /// ギルド付与
    /// </summary>
    public void AddGuildRank( int typ ) {
    	// Deducts the same price CheckAddGuildRank tested, through SubGuildPoint, and then
    	// increments the counter. Any other typ changes nothing.
    	switch ( typ ) {
		case 0 :
			SubGuildPoint ( AddGuildRankPoint ( fighters ) );
			fighters++;
			break;
		case 1 :
			SubGuildPoint ( AddGuildRankPoint ( thiefs ) );
			thiefs++;
			break;
		case 2 :
			SubGuildPoint ( AddGuildRankPoint ( clerics ) );
			clerics++;
			break;
		case 3 :
			SubGuildPoint ( AddGuildRankPoint ( magicians ) );
			magicians++;
			break;
		}
	}
    /// <summary>
    /// ギルドMAX設定
    /// </summary>
    public int GetGuildRankMax() {
		// Difficulty below 3 caps ranks at 9. From 3 upward, each step adds 2, so difficulty 3
		// gives 11 and difficulty 5 gives (5-2)*2+9 = 15.
		return	gameDatas.Instance.userData.GameData.difficulty < 3	? 9 :
				( gameDatas.Instance.userData.GameData.difficulty -2 ) *2 + 9;
	}
    /// <summary>
    /// ギルドポイント計算
    /// </summary>
    public int AddGuildRankPoint( int rnk ) {
    	int		max		=	GetGuildRankMax();
    	// The price is the next rank number capped at the maximum. With a max of 9, rank 3 costs
    	// 4, and ranks 8 and above cost 9.
    	return	( rnk + 1 >= max )?max:rnk + 1;
	}
    /// <summary>
    /// ギルド消費ポイント変動
    /// </summary>
    public void SubGuildPoint( int val ) {
    	// costGP is updated before SetGuildPoint because guildPoint is recomputed from it.
    	costGP	+=	val;
    	SetGuildPoint ();
	}
    //	スコアから計算されるギルドポイントからコストを引く
    public void SetGuildPoint() {
    	// For example, a score of 1500 gives 150, whose square root 12.247 truncates to 12; with
    	// costGP 10, guildPoint becomes 2. It goes negative when costGP exceeds the root. GPAdd
    	// adds sco/5000 to guildPoint alone, so this recomputation replaces that addition.
    	guildPoint	=
		(int)Mathf.Sqrt ( gameDatas.Instance.userData.GameData.GetScore()/10 ) - costGP ;
	}
    /// <summary>
    /// ギルド戦士ボーナス:Damage
    /// </summary>
    public int	FGRDamege(){ return fighters *3; }
    /// <summary>
    /// ギルド戦士ボーナス:HP%
    /// </summary>
    public int	FGRMaxCount( int typ ){
    	// Type 1 gives fighters*5+60 and type 2 gives fighters*30+120, so 2 fighters yield 70 or
    	// 180. Any other typ gives 0.
    	return	( typ==1)? fighters *5+60 :
    			( typ==2)? fighters *30+120 :
    			0;
    }
    /// <summary>
    /// ギルド戦士ボーナス:decbox%
    /// </summary>
    public int	FGRBox(){ return fighters *30+120; }
    /// <summary>
    /// ギルド盗賊ボーナス:TraprDrop率
    /// </summary>
    public int	TGRDrop(){ return (thiefs *7+28 >90)?90:thiefs *7+28; }
    /// <summary>
    /// ギルド盗賊ボーナス:Trap被ダメ率で0〜0.9
    /// </summary>
    public float TGRDamage( int trapDec ) { return (thiefs *7+28 +trapDec >=90)?0.9f:(thiefs *7+28 +trapDec)/ 100f; }
    /// <summary>
    /// ギルド盗賊ボーナス:逃走 Firstステージ逃走率
    /// </summary>
    public int	TGREscape(){ return (thiefs *10 >100)?100:thiefs *10; }
    /// <summary>
    /// ギルド治療師ボーナス:被ダメ抑制
    /// </summary>
    public int	CGRDamage(){ return clerics *3; }
    /// <summary>
    /// ギルド治療師ボーナス:回復量増加
    /// </summary>
    public int	CGRHeal(){ return clerics *3; }
    /// <summary>
    /// ギルド治療師ボーナス:雑魚ドロップ数増加
    /// </summary>
    public int	CGRDrop(){ return clerics *3; }
    /// <summary>
    /// ギルド治療師ペナルティ:回復魔法デバフ
    /// </summary>
    public int	CGRPenalty(){ return clerics *10; }
    /// <summary>
    /// ギルド魔術師ボーナス:スキル解放
    /// </summary>
    public bool	MGRJudge ( int lv ){ return (magicians >= lv)?true:false; }
    /// <summary>
    /// エンドレス モードペナルティ
    /// </summary>
    public int GPAdd( int sco ) { return guildPoint += sco/5000; }
}
