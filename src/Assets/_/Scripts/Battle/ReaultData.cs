/*
 * Collects battle statistics and turns them into a letter grade. Callers fill the public counters
 * during the battle and record hits through SetMaxDamag. CalcEval then sums the CalcRound, CalMob,
 * CalMaxDM and CalTolDM sub-scores into evaluation and maps the total to SS through E. getRank
 * turns the round and mob sub-scores into single letters.
 */
using UnityEngine;

namespace BattleSystem
{
    public class ResultData
    {

        /// <summary>
        /// Holds the highest single damage and the member id it belongs to.
        /// </summary>
        public class MaxDMG
        {

            public int damage;
            public int member;

            public MaxDMG()
            {
                damage = 0;
                member = 0;
            }

            public void UpdateDamage(int dm, int mId)
            {
                damage = dm;
                member = mId;
            }

            /// <summary>
            /// Adds to the stored damage without changing the member id.
            /// </summary>
            public void addDamage(int dm)
            {
                damage += dm;
            }
        }

        public int round;
        public int spawnMobs;
        public int deathMobs;
        public int maxHPMobs;
        public MaxDMG maxDamage;
        public int maxTotal;
        public int totalDamage;
        public int lostSP;
        public int evaluation;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ResultData()
        {
            round = 0;
            spawnMobs = 0;
            deathMobs = 0;
            maxHPMobs = 0;
            maxDamage = new MaxDMG();
            maxTotal = 0;
            totalDamage = 0;
            lostSP = 0;
            evaluation = 0;
        }

        /// <summary>
        /// もっとも高いダメージをセット
        /// </summary>
        /// <param name="dm"></param>
        /// <param name="m"></param>
        public void SetMaxDamag(int dm, int m)
        {
            // The test is strictly greater, so a tie keeps the earlier member. Because damage
            // starts at 0, a zero or negative hit is never recorded.
            if (dm > maxDamage.damage) maxDamage.UpdateDamage(dm, m);
        }

        /// <summary>
        /// ラウンド評価計算
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public int CalcRound(int target)
        {
            // Later ifs override earlier ones. By round minus target the result is: negative 8, 0
            // gives 5, 1 gives 3, 2 to 3 gives 2, 4 to 6 gives 1, above 6 gives 0. For example,
            // round 5 with target 3 gives 2.
            int r = 0;
            if (round - target < 0) r = 8;
            if (round - target == 0) r = 5;
            if (round - target == 1) r = 3;
            if (round - target > 1) r = 2;
            if (round - target > 3) r = 1;
            if (round - target > 6) r = 0;
            return r;
        }

        /// <summary>
        /// モブ評価計算
        /// </summary>
        /// <param name="start"></param>
        /// <returns></returns>
        public int CalMob(int start)
        {
            // More deaths than start scores 4, exactly start scores 2 and fewer scores 0.
            if (start - deathMobs < 0) return 4;
            if (start - deathMobs == 0) return 2;
            return 0;
        }

        /// <summary>
        /// 最大ダメージ評価計算
        /// </summary>
        /// <param name="avgHP"></param>
        /// <param name="maxHP"></param>
        /// <returns></returns>
        public int CalMaxDM(float avgHP, int maxHP)
        {

            // point[0] scores maxDamage.damage against avgHP and point[1] scores maxTotal against
            // maxHP. Each uses the 1/2/3/5/8 ladder at 10, 25, 50, 75 and 100 percent, and the
            // highest threshold passed wins. A zero divisor gives infinity, which scores 8, or NaN
            // when the numerator is also zero, which scores 0.
            int[] point = new int[2];
            point[0] = 0;
            point[1] = 0;

            //1体の与えたダメージより平均HPの方が≧１０％
            if ((maxDamage.damage / avgHP) >= 0.1f) point[0] = 1;
            //1体の与えたダメージより平均HPの方が≧２５％
            if ((maxDamage.damage / avgHP) >= 0.25f) point[0] = 2;
            //1体の与えたダメージより平均HPの方が≧５０％
            if ((maxDamage.damage / avgHP) >= 0.5f) point[0] = 3;
            //1体の与えたダメージより平均HPの方が≧7５％
            if ((maxDamage.damage / avgHP) >= 0.75f) point[0] = 5;
            //1体の与えたダメージより平均HPの方が≧1００％
            if ((maxDamage.damage / avgHP) >= 1.0f) point[0] = 8;
            
            //最大ダメージより戦闘不能ID（モブ-1）×平均のmaxHPが≧１０％
            if (((float)maxTotal / maxHP) >= 0.1f) point[1] = 1;
            //≧２５％
            if (((float)maxTotal / maxHP) >= 0.25f) point[1] = 2;
            //≧５０％
            if (((float)maxTotal / maxHP) >= 0.5f) point[1] = 3;
            //≧75％
            if (((float)maxTotal / maxHP) >= 0.75f) point[1] = 5;
            //≧100％
            if (((float)maxTotal / maxHP) >= 1.0f) point[1] = 8;

            // The two points are averaged and truncated: 8 and 3 give 5.5, returned as 5.
            float re = (point[0] + point[1]) / 2.0f;
            return (int)re;
        }

        /// <summary>
        /// トータルダメージ評価計算
        /// </summary>
        /// <param name="avgHP"></param>
        /// <returns></returns>
        public int CalTolDM(float avgHP)
        {

            // point[0] uses the same ladder as CalMaxDM, but on totalDamage / avgHP scaled by 6;
            // for example, totalDamage 300 against avgHP 600 gives 3.0 and scores 8. point[1]
            // scores lostSP: 0 gives 8, 1 gives 5, 2 to 3 gives 3, 4 to 7 gives 2, 8 to 11 gives 1
            // and above 11 gives 0. A negative lostSP matches nothing and leaves 0.
            int[] point = new int[2];
            point[0] = 0;
            point[1] = 0;

            //戦闘の諸ダメージ合計　平均HPの方が≧１０％
            if (((totalDamage / avgHP) * 6.0f) >= 0.1f) point[0] = 1;
            //戦闘の諸ダメージ合計　平均HPの方が≧２５％
            if (((totalDamage / avgHP) * 6.0f) >= 0.25f) point[0] = 2;
            //戦闘の諸ダメージ合計　平均HPの方が≧５０％
            if (((totalDamage / avgHP) * 6.0f) >= 0.5f) point[0] = 3;
            //戦闘の諸ダメージ合計　平均HPの方が≧7５％
            if (((totalDamage / avgHP) * 6.0f) >= 0.75f) point[0] = 5;
            //戦闘の諸ダメージ合計　平均HPの方が≧1００％
            if (((totalDamage / avgHP) * 6.0f) >= 1.0f) point[0] = 8;

            
            //戦闘中の死亡メンバーの数以上
            if (lostSP == 0) point[1] = 8;
            //戦闘中の死亡メンバーの数以上
            if (lostSP == 1) point[1] = 5;
            //戦闘中の死亡メンバーの数以上
            if (lostSP > 1) point[1] = 3;
            //戦闘中の死亡メンバーの数以上
            if (lostSP > 3) point[1] = 2;
            //戦闘中の死亡メンバーの数以上
            if (lostSP > 7) point[1] = 1;
            //戦闘中の死亡メンバーの数未満
            if (lostSP > 11) point[1] = 0;

            // The result is averaged and truncated as in CalMaxDM, so it lies between 0 and 8.
            float re = (point[0] + point[1]) / 2.0f;
            return (int)re;
        }

        /// <summary>
        /// 評価計算
        /// </summary>
        /// <param name="target"></param>
        /// <param name="start"></param>
        /// <param name="avgHP"></param>
        /// <param name="maxHP"></param>
        /// <returns></returns>
        public string CalcEval(int target, int start, float avgHP, int maxHP)
        {
            // The grade ranges below cover every integer, so r never stays empty.
            string r = string.Empty;

            //ダメージ評価は2項目の平均なので2倍（満点44）
            evaluation = CalcRound(target) + CalMob(start) + CalMaxDM(avgHP, maxHP) * 2 + CalTolDM(avgHP) * 2;

            // For example, sub-scores 5, 2, 5 and 5 give 5 + 2 + 10 + 10 = 27, which is graded A.
            if (evaluation >= 38 ) r = "SS";
            if (evaluation >= 32 && evaluation <= 37) r = "S";
            if (evaluation >= 28 && evaluation <= 31) r = "AA";
            if (evaluation >= 24 && evaluation <= 27) r = "A";
            if (evaluation >= 16 && evaluation <= 23) r = "B";
            if (evaluation >= 12 && evaluation <= 15) r = "C";
            if (evaluation >= 8 && evaluation <= 11) r = "D";
            if (evaluation <= 7) r = "E";

            return r;
        }

        /// <summary>
        /// 個別数値ランク計算
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public string getRank(int sw, int value)
        {
            // sw 0 maps CalcRound points and sw 1 maps CalMob points. Any other sw, or a value not
            // listed, returns E.
            string r = "E";
            switch (sw)
            {
                //ラウンドの場合
                case 0:
                    if (value == 8) r = "S";
                    if (value == 5) r = "A";
                    if (value == 3) r = "B";
                    if (value == 2) r = "C";
                    if (value == 1) r = "D";
                    if (value == 0) r = "E";
                    break;
                //モブの場合
                case 1:
                    if (value == 4) r = "S";
                    if (value == 2) r = "A";
                    if (value == 0) r = "B";
                    break;
            }
            return r;
        }


    }

}
