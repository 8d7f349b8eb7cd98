/*
 * Keeps the device screen up while a controller that the game mode needs is not connected. Init
 * makes one persistent DeviceProcess object and the UI_Device panel. Update then polls
 * GameFifo.Devices every frame, opens the panel and shows the QR code of the first missing device.
 * Once all needed devices connect, it closes the panel through SetProcessType(None). Setting
 * IsCheckDevice to false or IsPassCheck to true stops the polling.
 */
using UnityEngine;
using DyCommonData;

// 检查游戏模式所需的控制器是否已连接, 否则显示设备画面
public class DeviceProcess : MonoBehaviour
{
    public static bool IsEnabled = false;
    public static bool IsCheckDevice = true;
    public static bool IsPassCheck = false;
    public static EnumDeviceProcessType ProcessType = EnumDeviceProcessType.None;
    static int ShowDeviceID = 0;

    public static void Init()
    {
        GameObject obj = GameObject.Find("DeviceProcess");
        if (obj)
        {
            return;
        }
        obj = new GameObject();
        obj.name = "DeviceProcess";
        DontDestroyOnLoad(obj);
        obj.AddComponent<DeviceProcess>();
        GameObject work = (GameObject)Instantiate(Resources.Load("PrefabUI/UI_Device"));
        work.name = "UI_Device";
    }

    void Update()
    {
        if (!IsCheckDevice || IsPassCheck)
            return;
        int ID = 0;
        // Device 1 is tested first, so with both devices missing in dual-player mode ID is 1, and
        // device 2's code waits until device 1 connects.
        if (GameFifo.Devices[1].Status != enumDeviceStatus.Connect)
            ID = 1;
        else if (GameProcess.GameMode == (int)GameModeType.DualPlayer && GameFifo.Devices[2].Status != enumDeviceStatus.Connect)
            ID = 2;

        if (ID == 0)
        {
            if (IsEnabled)
                SetProcessType(EnumDeviceProcessType.None);
            return;
        }
        if (!IsEnabled)
        {
            IsEnabled = true;
            ShowDeviceID = 0;
            ProcessType = GameProcess.GameMode == (int)GameModeType.DualPlayer ? EnumDeviceProcessType.Double : EnumDeviceProcessType.Single;
            UIProcess_Device.SetVisabled(true);
        }
        // ShowDeviceID is reset to 0 whenever the panel opens, so the QR code loads then, and
        // afterwards only when the missing ID changes, for example from 1 to 2.
        if (ShowDeviceID != ID)
        {
            ShowDeviceID = ID;
            UIProcess_Device.SetQRCode(ID, (Texture2D)Resources.Load("UITextures/QRCode" + ID));
        }
    }

    public static void SetProcessType(EnumDeviceProcessType type)
    {
        ProcessType = type;
        if (type == EnumDeviceProcessType.None)
        {
            if (IsEnabled)
                UIProcess_Device.SetVisabled(false);
            IsEnabled = false;
        }
    }
}
