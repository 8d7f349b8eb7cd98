/*
 * Tests GameFifo, a static queue whose Receive takes command lines and whose GetMsg hands them
 * out, along with the two-player device screen that Host frames drive. GameFifo and DeviceProcess
 * are static and shared by every test. Each test therefore puts back what it changes: the first
 * test opens with a GetMsg call, the second replaces UserInfo, and the device test restores the
 * game mode, the device statuses and the process type in finally.
 */
using UnityEngine;
using Xunit;

public class PlatformTests
{
    [Fact]
    public void GetMsgHandsEachCommandOnceToItsDevice()
    {
        GameFifo.GetMsg();
        // Cmd=N,text addresses device N. Each GetMsg call returns one queued command and sets it
        // as that device's FifoMessage while clearing the other device's message, as the asserts
        // show.
        GameFifo.Receive("Cmd=1,Up");
        GameFifo.Receive("Cmd=2,Move:3:-2");

        Assert.Equal("Up", GameFifo.GetMsg());
        Assert.Equal("Up", GameFifo.Devices[1].FifoMessage);
        Assert.Equal(string.Empty, GameFifo.Devices[2].FifoMessage);

        Assert.Equal("Move:3:-2", GameFifo.GetMsg());
        Assert.Equal(string.Empty, GameFifo.Devices[1].FifoMessage);
        Assert.Equal("Move:3:-2", GameFifo.Devices[2].FifoMessage);

        // With nothing queued, GetMsg returns an empty string and also clears the last device's
        // message.
        Assert.Equal(string.Empty, GameFifo.GetMsg());
        Assert.Equal(string.Empty, GameFifo.Devices[2].FifoMessage);
    }

    [Fact]
    public void SignInAndTicketFillUserInfo()
    {
        // These lines are not returned by GetMsg; they fill UserInfo instead.
        GameFifo.Receive("UserID=7");
        GameFifo.Receive("UserDYID=1007");
        Assert.Equal(string.Empty, GameFifo.GetMsg());
        Assert.Equal("7", GameFifo.UserInfo.UserID);
        Assert.Equal("1007", GameFifo.UserInfo.UserDYID);
        Assert.False(GameFifo.UserInfo.IsReadTicket);

        // The ticket shows up in UserInfo only after a GetMsg call, which also sets IsReadTicket.
        GameFifo.Receive("Ticket=t-1");
        GameFifo.GetMsg();
        Assert.Equal("t-1", GameFifo.UserInfo.Ticket);
        Assert.True(GameFifo.UserInfo.IsReadTicket);
        GameFifo.UserInfo = new FifoUserInfo();
    }

    [Fact]
    public void TwoPlayerModeShowsDeviceScreenUntilControllerTwoConnects()
    {
        Host.AddPrefab("PrefabUI/UI_Device", typeof(UIProcess_Device));
        DeviceProcess.Init();
        // Mode 2 with only controller 1 connected must bring up the Double device screen over the
        // next frames.
        GameProcess.GameMode = 2;
        GameFifo.Receive("Status=1,Connect");
        GameFifo.GetMsg();
        try
        {
            for (int i = 0; i < 3; i++) Host.Frame();
            Assert.True(DeviceProcess.IsEnabled);
            Assert.Equal(EnumDeviceProcessType.Double, DeviceProcess.ProcessType);
            Assert.True(UIProcess_Device.Me.gameObject.activeSelf);

            GameFifo.Receive("Status=2,Connect");
            GameFifo.GetMsg();
            // One frame after controller 2 connects is enough to disable DeviceProcess and hide
            // the screen.
            Host.Frame();
            Assert.False(DeviceProcess.IsEnabled);
            Assert.Equal(EnumDeviceProcessType.None, DeviceProcess.ProcessType);
            Assert.False(UIProcess_Device.Me.gameObject.activeSelf);
        }
        finally
        {
            // Restores the shared static state even when an assert fails.
            GameProcess.GameMode = 1;
            GameFifo.Devices[1].Status = enumDeviceStatus.NoReady;
            GameFifo.Devices[2].Status = enumDeviceStatus.NoReady;
            DeviceProcess.SetProcessType(EnumDeviceProcessType.None);
        }
    }
}
