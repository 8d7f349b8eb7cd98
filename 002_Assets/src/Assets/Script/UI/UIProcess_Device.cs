/*
 * Drives the screen shown during device handling, which displays a player icon for the current
 * DeviceID, a QR code texture and a single button. The button label and click action depend on
 * whether a game is running and on the device id. It registers through Me rather than OnStart, and
 * UIProcess.CheckFIFO sends it input while DeviceProcess.IsEnabled. SetQRCode and SetVisabled let
 * other code switch the device and show the screen.
 */
using System;
using UnityEngine;
using DyCommonData;

public class UIProcess_Device : UIProcess_Base
{
    public static UIProcess_Device Me = null;
    static GameObject IconObject;
    static GameObject QRCodeObject;

    /// <summary>
    /// Device whose icon is shown; SetQRCode changes it.
    /// </summary>
    static int DeviceID = 1;

    void Awake()
    {
        QRCodeObject = transform.Find("start_return").gameObject;
        Me = this;
        Buttons = new UIButton[1];
        // The single button is also BackIndex, so Enter, Back and Menu all click slot 0.
        Buttons[0] = new UIButton(0, transform.Find("start_return").gameObject, "buttons/back_to_menu_n", "buttons/back_to_menu_d");
        ButtonCount = Buttons.Length;
        BackIndex = 0;
        QRCodeObject = transform.Find("QRCode").gameObject;
        IconObject = transform.Find("player").gameObject;

        UITool.SetObjectActive(gameObject, false);
    }

    public override void Show()
    {
        // The icon key is the id followed by "p", for example "2p".
        IconObject.renderer.material.mainTexture = GetPicture("" + DeviceID + "p");
        // The QR code stays hidden until SetQRCode supplies a picture.
        QRCodeObject.SetActive(false);
        if (GameProcess.IsEnabled == true)
        {
            // A running game or device 1 gets "cancel game"; other devices get "back to menu".
            Buttons[0] = new UIButton(0, transform.Find("start_return").gameObject, "buttons/cancel_game_n", "buttons/cancel_game_d");
        }
        else if (DeviceID == 1)
            Buttons[0] = new UIButton(0, transform.Find("start_return").gameObject, "buttons/cancel_game_n", "buttons/cancel_game_d");
        else
            Buttons[0] = new UIButton(0, transform.Find("start_return").gameObject, "buttons/back_to_menu_n", "buttons/back_to_menu_d");
        base.Show();
    }

    protected override int OnButtonClick(int Index)
    {
        Debug.Log("OnButtonClick " + Index);
        SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_ok");
        if (Index == 0)
        {
            // One choice is made in this order: the ChooseMode confirmation is cancelled, a
            // running game is sent to GameStep.Break, device 1 exits the game, or any other device
            // returns to the main menu.
            DeviceProcess.ProcessType = EnumDeviceProcessType.None;
            if (UIProcess_ChooseMode.IsOK == true)
            {
                UIProcess_ChooseMode.IsOK = false;
                GameProcess.GameMode = (int)GameModeType.SinglePlayer;
                DeviceProcess.SetProcessType(EnumDeviceProcessType.None);
                return -1;
            }

            if (GameProcess.IsEnabled == true)
            {
                DeviceProcess.IsPassCheck = true;
                DeviceProcess.SetProcessType(EnumDeviceProcessType.None);
                GameProcess.Instance().SetGameStep(GameStep.Break);
            }
            else
            {
                if (DeviceID == 1)
                {
                    GlobalSetting.ExitGame();
                }
                else
                {
                    UIProcess.ChangeMenu(UIMenuType.MainMenu);
                    DeviceProcess.SetProcessType(EnumDeviceProcessType.None);
                }
            }
        }
        return -1;
    }
    
    public static void SetQRCode(int id, Texture2D pic)
    {
        // Switching devices re-runs Show, which hides the QR code, and the code is shown again
        // just below.
        if (DeviceID != id)
        {
            DeviceID = id;
            Me.Show();
        }
        if (QRCodeObject.activeSelf == false)
            QRCodeObject.SetActive(true);
        QRCodeObject.renderer.material.mainTexture = pic;
    }

    public static void SetVisabled(bool isVisabled)
    {
        UITool.SetObjectActive(Me.gameObject, isVisabled);
        // Show runs only when the screen becomes visible.
        if (isVisabled == true)
            Me.Show();
    }
}
