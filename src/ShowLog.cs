/*
 * On-screen rolling log. While isEnabled is true and FindObj has supplied a Text, each Log call
 * puts its line first and rewrites the whole label, newest line at the top.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ShowLog : MonoBehaviour
{
    public static bool isEnabled = false;

    const int m_ListCountMax = 20;
    static LinkedList<string> m_LogList = new LinkedList<string>();
    static Text m_Log;

    public static void FindObj(GameObject p_text)
    {
        m_Log = p_text.GetComponent<Text>();
    }

    public static void Log(string p_log)
    {
        if (!isEnabled )
        {
            return;
        }

        if (m_Log == null)
        {
            return;
        }

        // At 20 lines the oldest line is dropped before the new one is added, so the count never
        // goes past 20. Logging "a" then "b" shows "b\na\n".
        if (m_LogList.Count >= m_ListCountMax)
        {
            m_LogList.RemoveLast();
        }

        m_LogList.AddFirst(p_log);

        string m_Logstring = string.Empty;

        foreach (string l_log in m_LogList)
        {
            m_Logstring = m_Logstring + l_log + "\n";
        }

        m_Log.text = m_Logstring;
    }
}
