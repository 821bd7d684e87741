/*
 * Base for event classes whose handlers are called by name: execFunction finds a public method on
 * the runtime type and invokes it, while m_user and m_system read the shared data from
 * gameDatas.Instance on each access.
 */
using UnityEngine;
using System.Collections;using System.Collections.Generic;

public abstract class coreEventClassBase
{
    protected userDataSet m_user
    {
        get { return gameDatas.Instance.userData; }
    }
    protected systemDataSet m_system
    {
        get { return gameDatas.Instance.systemData; }
    }

    public enum EventType
    {
        Pre,
        Post,
        Select, // 特殊イベント（Scene手前）
        Init,   // Scene起動後
        Load,   // データロード
        End,    // 終了
        Scene   // シーン間
    }

    public int execFunction(string name, object[] option)
    {
        Debug.Log("execFunction= " + name + ", " + GetType());
        int f = -1;
        // Returns -1 for a null or empty name and for a name with no public method; the method
        // found must return int, and option must match its parameters.
        if (name == null || name == string.Empty) return f;
        System.Type t = this.GetType();
        System.Reflection.MethodInfo m = t.GetMethod(name);
        if (m != null)
        {
            f = (int)m.Invoke(this, option);
            Debug.Log("return= " + f);
        }
        return f;
    }

    // arg[0] : type=EventType
    public abstract int callFunction(string name, object[] arg, object[] option);
}
