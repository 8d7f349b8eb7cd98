/*
 * Creates the logo screen from a prefab on first use; its Awake records the instance in Me so the
 * static Show and Hide can switch it on and off.
 */
using UnityEngine;
public class LogoProcess : MonoBehaviour
{
    public static LogoProcess Me = null;
    public static void Init()
    {
        GameObject obj = GameObject.Find("LogoProcess");
        if (!obj && !Me)
        {
            obj = (GameObject)GameObject.Instantiate(Resources.Load("PrefabUI/LogoProcess"));
            obj.name = "LogoProcess";
        }
    }
    public static void Show()
    {
        Init();
        UITool.SetObjectActive(Me.gameObject, true);
    }
    public static void Hide()
    {
        UITool.SetObjectActive(Me.gameObject, false);
    }
    void Awake()
    {
        Me = this;
    }
}
