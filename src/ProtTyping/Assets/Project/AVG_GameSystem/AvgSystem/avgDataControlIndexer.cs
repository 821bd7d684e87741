/*
 * Parses a comma-separated branching index file into a list of scenario entries, then links each
 * entry's next-file names to list positions. SetDecode reads the text through binaryLoad. The
 * first usable line gives name and commment, and each later line becomes one IndexList. A second
 * pass then fills indexNext through searchIndex, which resolves either a direct "Code:n" value or
 * the first entry whose filename contains the given text. execInvoke calls a public AvgEventUser
 * method by name through reflection.
 */
using System.Collections.Generic;
using System.Reflection;	//リフレクション


using UnityEngine;
using UnityEngine.UI;

namespace AvgSystem
{
    /// <summary>
    /// シナリオデータうコントロール補助
    /// </summary>
    [System.Serializable]
    public class avgDataControlIndexer
    {

        /// <summary>
        /// リストデータ
        /// </summary>
        public class IndexList
        {
            /// <summary>
            /// Each entry has five branch slots; tag, filenameNext and indexNext share the same
            /// branch number.
            /// </summary>
            public string[] tag;
            public string filename;
            public string[] filenameNext;
            public int[] indexNext;
            public string saveName;
            public string invokeText;
            public string invokeTextOpt;
            public string[] selectText;

            public IndexList()
            {
                // Arrays start with empty strings, and indexNext with zeros, so unfilled branches
                // resolve to -1 through searchIndex.
                tag = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
                filename = string.Empty;
                filenameNext = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
                indexNext = new int[5];
                saveName = string.Empty;
                invokeText = string.Empty;
                invokeTextOpt = string.Empty;
                selectText = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
            }
        }


        public List<IndexList> indexList;
        public string name = string.Empty;
        public string commment = string.Empty;




        public avgDataControlIndexer()
        {
            indexList = new List<IndexList>();
            clearIndexer();
        }

        /// <summary>
        /// 対象値を初期化する
        /// </summary>
        public void clearIndexer()
        {
            this.name = string.Empty;
            this.commment = string.Empty;
            indexList.Clear();
        }



        /// <summary>
        /// データをデコードする
        /// </summary>
        public void SetDecode(string fn, binaryLoad.LoadType md)
        {
            // Old entries are cleared first because searchIndex results are positions in this
            // list.
            indexList.Clear();
            TextAsset ta = binaryLoad.Load<TextAsset>(fn, md);


            // Splitting on both '\r' and '\n' leaves an empty string between each CRLF pair; those
            // are skipped below.
            char[] lineSplit = new char[2] { '\r', '\n' };
            string[] spritLine = ta.text.Split(lineSplit);
            bool tp = false;
            for (int ix = 0; ix < spritLine.Length; ix++)
            {
                string st = spritLine[ix];
                //中身がない
                if (st == string.Empty)
                {
                    continue;
                }
                //コメント行の場合
                if (st.IndexOf("//") != -1)
                {
                    continue;
                }
                st = st.Replace("\"", string.Empty);
                //タグ付属情報
                string[] xstr = new string[15];
                // Columns not present in the line stay null in xstr. For example,
                // "a.txt,S_1;H_1,save1,b.txt,c.txt" fills slots 0 to 4 only.
                string[] intAry = st.Split(new char[1] { ',' });
                for (int i = 0; i < intAry.Length; i++)
                {
                    xstr[i] = intAry[i];
                }
                //先頭行は名称とコメント
                if (!tp)
                {
                    // The header line produces no entry.
                    this.name = xstr[0];
                    this.commment = xstr[1];
                    tp = true;
                    continue;
                }
                //データ格納
                IndexList ds = new IndexList();
                //ファイル名
                ds.filename = xstr[0];
                //分岐タグ
                string[] spiltTag = xstr[1].Split(new char[] { ';' });
                for (int i = 0; i < spiltTag.Length; i++)
                {
                    ds.tag[i] = spiltTag[i];
                }
                //セーブデータ名
                ds.saveName = xstr[2];
                //進行ファイル名
                for (int i = 0; i < spiltTag.Length; i++)
                {
                    // Next-file names come from column 3 onward, one per tag. With the tag column
                    // "S_1;H_1", filenameNext[0] is column 3 and filenameNext[1] is column 4.
                    ds.filenameNext[i] = xstr[i + 3];
                }

                // Columns 9 and 10 hold the method name and option string for execInvoke; on
                // shorter lines they stay null.
                ds.invokeText = xstr[9];
                ds.invokeTextOpt = xstr[10];

                

                for (int i = 0; i < spiltTag.Length; i++)
                {
                    ds.filenameNext[i] = xstr[i + 3];
                }

                indexList.Add(ds);
                Debug.Log("setArray= " + indexList.Count);
            }
            //進行ファイルに対してのインデックス値を登録する
            for (int j = 0; j < indexList.Count; j++)
            {
                // Links are resolved only after every line is read, so a branch may point to an
                // entry that appears later in the file.
                IndexList ds = indexList[j];
                //分岐数分走査する
                for (int i = 0; i < 5; i++)
                {
                    ds.indexNext[i] = searchIndex(ds.filenameNext[i]);
                }
            }



        }


        /// <summary>
        /// インデックスでの対象確認
        /// </summary>
        public int searchIndex(string name)
        {
            // Empty or null names give -1, and so do names that match no entry.
            if (name == string.Empty || name == null)
            {
                return -1;
            }
            //直値が含まれているとき
            if (name.IndexOf("Code:") != -1)
            {
                // "Code:7" returns 7 directly and skips the filename search.
                string[] ary = name.Split(new char[] { ':' });
                return int.Parse(ary[1]);
            }

            // Matching is by substring, so the first entry whose filename contains name wins. With
            // name "b" and entries "ab.txt" and "b.txt", the result is 0.
            for (int j = 0; j < indexList.Count; j++)
            {
                //タグ付きシナリオファイル名
                if (indexList[j].filename.IndexOf(name) != -1)
                {
                    return j;
                }
            }
            return -1;
        }




        public void execInvoke(string name, string option)
        {
            // A new AvgEventUser is created on each call, and the named public method receives
            // option as its single argument.
            AvgEventUser avgEv = new AvgEventUser();
            MethodInfo method = avgEv.GetType().GetMethod(name);
            method.Invoke(avgEv, new object[] { option });
        }



    }


}
