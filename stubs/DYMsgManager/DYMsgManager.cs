// Stands in for the DY platform's message box (DYMsgManager): nothing from the platform to show.
public class DYMsgManager
{
    public static bool IsEnable = false;

    public static void Show()
    {
    }
}
