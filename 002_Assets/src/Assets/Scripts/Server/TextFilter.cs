/*
 * Checks player names before they are stored. Length and symbols are checked first, and only a
 * name that passes both is searched for banned words. Banned words come from an XML word list that
 * is loaded once into a static array. Each check trims the text through its ref argument and
 * replaces offending characters with '*', and the returned code says why: 4 means too long, 5
 * means symbols, 3 means banned words, 0 means clean.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;
using System.Xml;

public class TextFilter
{
    static string[] Words = null;

    public static int CheckText(ref string Text)
    {
        int result = CheckSymbol(ref Text);

        if (result != 0)
        {
            return result;
        }

        Init();

        bool Check=false;

        // Each banned word is replaced by the same number of stars, so "abc" becomes "***".
        for (int i = 0; i < Words.Length; i++)
        {
            if (Text.Contains(Words[i]))
            {
                Check = true;
                string strCheck = string.Empty;
                for (int j = 0; j < Words[i].Length; j++)
                {
                    strCheck += "*";
                }
                Text = Text.Replace(Words[i], strCheck);
            }
        }        

        if (Check)
        {
            return 3; 
        }

        return 0;
    }

    /// <summary>
    /// Characters above code 255 count as two units, with a limit of 16 units. Eight wide
    /// characters fit exactly, while a ninth one reaches 18 and returns 4. The limit is checked
    /// during the scan, so symbols before that point may already be masked.
    /// </summary>
    public static int CheckSymbol(ref string Text)
    {
        Text = Text.Trim();

        string Chars = "!@#$%^&*-_+=<>?,;./\\|`~";

        char[] ch = Text.ToCharArray(); 
        int Count = 0;
        bool Check = false;

        foreach (char c in ch)
        {
            Count++;
            if (c > 255) Count++;
            if (Count > 16)//名稱最多8個字(兩個char算一個字)
            {
                return 4; 
            }

            if (Chars.Contains(c.ToString()))
            {
                Check = true;
                Text = Text.Replace(c, '*');
            }
        }

        if (Check)
        {
            return 5; 
        }

        return 0;
    }

    /// <summary>
    /// Loads the list only on the first call. Every non-empty text node in doc/NameFilter.xml under
    /// the application base directory becomes one banned word.
    /// </summary>
    public static void Init()
    {
        if (Words != null) return;

        string filename = System.AppDomain.CurrentDomain.BaseDirectory + "doc/NameFilter.xml";

        System.Collections.ArrayList list = new System.Collections.ArrayList();
        
        using XmlTextReader reader = new XmlTextReader(filename);
        // With no resolver, external resources named in the file are not resolved.
        reader.XmlResolver = null;
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Text)
            {
                string Text = reader.Value.Trim();
                if (Text != string.Empty)
                { 
                    list.Add(Text); 
                }
            }
        }

        Words = (string[])list.ToArray(typeof(string));
    }
        
    private static string GetAssemblyPath()
    {
        // Drops the first eight characters of the CodeBase URI, then rebuilds the path up to the
        // last separator, so the result ends with a backslash.
        string Path = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
        Path = Path.Substring(8, Path.Length - 8);
        string[] Ps = Path.Replace("/", "\\").Split('\\');
        string p = string.Empty;

        for (int i = 0; i < Ps.Length - 1; i++)
        {
            p += Ps[i] + "\\";
        }

        return p;
    }
}
