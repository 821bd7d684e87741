/*
 * Records what the player has already seen: read line indexes for each scenario file, plus lists
 * of seen scene tags, images and BGM names, all serializable. The Set methods add an entry once
 * and report through their result whether it was new or already present; the Get and Check methods
 * only query. sceneSkipCheck decides from the AvgOptionDataSet skip levels whether a scene tag may
 * be skipped. It reads scenarioLog, which sceneSkipSave fills with tags carrying the S or H
 * prefix.
 */
using System.Collections.Generic;


using UnityEngine;

namespace AvgSystem
{
    /// <summary>
    /// ノベル処理の既読ログ情報
    /// </summary>
    [System.Serializable]
    public class avgDataControlSystem
    {

        /// <summary>
        /// Read log for one scenario file: name is the file and txtLog holds the line indexes
        /// logged for it.
        /// </summary>
        [System.Serializable]
        public class ScenarioLogDataSet
        {
            public string name;
            public List<int> txtLog;

            public ScenarioLogDataSet()
            {
                name = string.Empty;
                txtLog = new List<int>();
            }

        }

        public List<ScenarioLogDataSet> lineLog;
        public List<string> scenarioLog;
        public List<string> imageLog;
        public List<string> bgmLog;

        public avgDataControlSystem()
        {
            bgmLog = new List<string>();
            imageLog = new List<string>();
            lineLog = new List<ScenarioLogDataSet>();
            scenarioLog = new List<string>();
        }

        /// <summary>
        /// ログ情報に既読で登録する
        /// </summary>
        public bool SetReadLog(string fn, int idx)
        {
            // The result is true only when idx was already logged for fn. A first sighting adds it
            // and returns false. An empty fn logs nothing and returns false.
            if (fn == string.Empty)
            {
                return false;
            }

            //既に登録済みか？
            int indx = lineLog.FindIndex(delegate (ScenarioLogDataSet a) { return (a.name == fn); });
            ScenarioLogDataSet xlg;
            // A file seen for the first time gets its own entry before the index is added.
            if (indx == -1)
            {
                xlg = new ScenarioLogDataSet();
                xlg.name = fn;
                xlg.txtLog.Clear();
                lineLog.Add(xlg);
            }
            else
            {
                xlg = lineLog[indx];
            }
            
            //既に登録済みかだった場合
            int tlo = xlg.txtLog.FindIndex(delegate (int a) { return (a == idx) ; });
            if (tlo == -1)
            {
                xlg.txtLog.Add(idx);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 既読のログ取得情報
        /// </summary>
        public bool GetReadLog(string fn, int idx)
        {
            // Never adds entries, so unknown files or indexes count as unread.
            if (lineLog.Count == 0)
            {
                return false;
            }
            //既に登録済みか？
            ScenarioLogDataSet xlg = lineLog.Find(delegate (ScenarioLogDataSet a) { return (a.name == fn); });
            if (xlg == null)
            {
                return false;
            }

            //既に登録済みかだった場合
            int tlo = xlg.txtLog.FindIndex(delegate (int a) { return (a == idx); });
            if (tlo == -1)
            {
                return false;
            }
            return true;
        }



        /// <summary>
        /// シナリオログにファイル名を登録する
        /// </summary>
        public bool SetSceneLog(string fn)
        {
            // Unlike SetReadLog, the result is true when fn was newly added, and false when fn is
            // empty or already present.
            if (fn == string.Empty)
            {
                return false;
            }
            //既に登録済みか？
            int indx = scenarioLog.FindIndex(delegate (string a) { return (a == fn); });
            if (indx == -1)
            {
                scenarioLog.Add(fn);
                return true;
            }
            return false;
        }

        /// <summary>
        /// シナリオログに対しての既読情報を取得する
        /// </summary>
        public bool GetSceneLog(string fn)
        {
            if (fn == string.Empty)
            {
                return false;
            }
            //既に登録済みか？
            int indx = scenarioLog.FindIndex(delegate (string a) { return (a == fn); });
            return (indx != -1);
        }

        /// <summary>
        /// fn may hold several tags separated by ';', and the result is true if any of them is in
        /// scenarioLog. For "S_1;H_2" with "H_2" logged, it returns true.
        /// </summary>
        public bool GetSceneLogCheck(string fn)
        {
            if (fn == string.Empty)
            {
                return false;
            }
            //既に登録済みか？
            int indx = scenarioLog.FindIndex(delegate (string a) { return (System.Array.IndexOf(fn.Split(';'), a) != -1); });
            return (indx != -1);
        }






        /// <summary>
        /// 画像ログにファイル名を登録する
        /// </summary>
        public bool SetImageLog(string fn)
        {
            // Follows the same add-once rule as SetSceneLog, applied to image names.
            if (fn == string.Empty)
            {
                return false;
            }
            //既に登録済みか？
            int indx = imageLog.FindIndex(delegate (string a) { return (a == fn); });
            if (indx == -1)
            {
                imageLog.Add(fn);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 画像ログに対しての既読情報を取得する
        /// </summary>
        public bool CheckImageLog(string fn)
        {
            if (fn == string.Empty)
            {
                return false;
            }
            //既に登録済みか？
            int indx = imageLog.FindIndex(delegate (string a) { return (a == fn); });
            return (indx != -1);
        }






        /// <summary>
        /// BGMログにファイル名を登録する
        /// </summary>
        public bool SetBgmLog(string fn)
        {
            // Follows the same add-once rule as SetSceneLog, applied to BGM names.
            if (fn == string.Empty)
            {
                return false;
            }
            //既に登録済みか？
            int indx = bgmLog.FindIndex(delegate (string a) { return (a == fn); });
            if (indx == -1)
            {
                bgmLog.Add(fn);
                return true;
            }
            return false;
        }

        /// <summary>
        /// BGMログに対しての既読情報を取得する
        /// </summary>
        public bool CheckBgmLog(string fn)
        {
            if (fn == string.Empty)
            {
                return false;
            }
            //既に登録済みか？
            int indx = bgmLog.FindIndex(delegate (string a) { return (a == fn); });
            return (indx != -1);
        }





        public bool sceneSkipCheck(string tg, AvgOptionDataSet op)
        {
            bool ret = false;
            // The S level takes precedence: when sceneSkipS is above 0, sceneSkipH is not
            // consulted.
            if (op.sceneSkipS > 0)
            {
                // Level 2 or more skips any tag found by GetSceneLogCheck. Level 1 skips any tag
                // containing the S save prefix, whether it was logged or not; with defaults, "S_3"
                // returns true.
                if (op.sceneSkipS > 1)
                {
                    if (GetSceneLogCheck(tg))
                    {
                        ret = true;
                    }

                }
                else if (tg.IndexOf(op.sceneSkipSaveS) != -1)
                {
                    ret = true;
                }
            }
            else if (op.sceneSkipH > 0)
            {
                // For H, sceneSkipT narrows either level to tags that also contain sceneSkipTag.
                // With defaults, level 1 and sceneSkipT true, "H_2" returns false but "H_2@_ex"
                // returns true.
                if (op.sceneSkipH > 1)
                {
                    if (GetSceneLogCheck(tg))
                    {
                        if (op.sceneSkipT)
                        {
                            if (tg.IndexOf(op.sceneSkipTag) != -1)
                            {
                                ret = true;
                            }
                        }
                        else
                        {
                            ret = true;
                        }
                    }
                }
                else if (tg.IndexOf(op.sceneSkipSaveH) != -1)
                {
                    if (op.sceneSkipT)
                    {
                        if (tg.IndexOf(op.sceneSkipTag) != -1)
                        {
                            ret = true;
                        }
                    }
                    else
                    {
                        ret = true;
                    }

                }
            }
            Debug.Log("sceneSkipCheck(" + tg + ")= " + ret);
            return ret;
        }


        public bool sceneSkipSave(string tgs, AvgOptionDataSet op)
        {
            bool ret = false;
            string[] tops = tgs.Split(new char[] { ';' });
            foreach (string tg in tops)
            {
                // Empty pieces, such as one after a trailing ';', are skipped.
                if (tg == string.Empty)
                {
                    continue;
                }

                if (tg.IndexOf(op.sceneSkipSaveS) != -1 || tg.IndexOf(op.sceneSkipSaveH) != -1)
                {
                    // Only tags containing either save prefix are logged, and ret reflects the
                    // last such tag alone. With "S_1;H_1", a new S_1 and an already logged H_1,
                    // the result is false.
                    ret = SetSceneLog(tg);
                }
            }
            return ret;
        }




    }


}
