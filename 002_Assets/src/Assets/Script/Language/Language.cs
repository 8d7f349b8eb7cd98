/*
 * Looks up fixed UI messages by LangMessage value and fills numbered placeholders, building the
 * table lazily on first use.
 */
using System;
using UnityEngine;

public class LanguageProcess
{
    private static string[] Texts = null;
    /// <summary>
    /// Argument i replaces every %(i+1) in the stored text, so an argument "abc" turns %1 into abc.
    /// Placeholders with no matching argument stay as written.
    /// </summary>
    public static string GetText(LangMessage lang,params string[] datas)
    {
        Init();
        string data = Texts[(int)lang];
        for (int i = 0; i < datas.Length; i++)
        {
            data = data.Replace("%"+(i+1), datas[i]);
        }
        return data;
    }
    private static void Init()
    {
        if (Texts != null)
        {
            return;
        }
        Texts = new string[(int)LangMessage.Max];
        Texts[(int)LangMessage.SetNicknameRepeat] = "\" %1 \"\n此昵称已存在，请重新输入!";
        Texts[(int)LangMessage.SetNicknameFilter] = "\" %1 \"\n昵称包含不雅文字，请重新输入!";
        Texts[(int)LangMessage.SetNicknameError] = "\" %1 \"\n昵称建立失败，请重新输入!";
        Texts[(int)LangMessage.SetNicknameSymbol] = "\" %1 \"\n昵称含有特殊字元，请重新输入!";
        Texts[(int)LangMessage.SetNicknameLong] = "\" %1 \"\n昵称过长，请重新输入!";
        Texts[(int)LangMessage.SetNicknameConform] = "\" %1 \"\n确认是否取此昵称?";
        Texts[(int)LangMessage.ConformNoItem] = "没有可用渔捞!\n是否要提前结束游戏?";
    }
}
