/*
 * Exchanges one-line messages with the platform over standard input and output. The static
 * constructor starts a background thread that reads stdin and queues every line in Lines under a
 * lock. The game thread later calls GetMsg, which drains that queue: key=value info lines update
 * UserInfo, InputText and device Status, and the first well-formed Cmd line becomes the returned
 * command and its device's FifoMessage. Outgoing messages are written to stdout as
 * "FIFO>dev,message".
 */
using System;
using System.Collections;
using System.Threading;

public enum enumDev
{
    Fifo1 = 1,
    Fifo2 = 2,
}

public enum enumDeviceStatus
{
    NoReady,
    Ready,
    Connect,
}

public class FifoDevice
{
    public string FifoMessage = string.Empty;
    public enumDeviceStatus Status = enumDeviceStatus.NoReady;
    public int FifoNowScene = 0;
}

public class FifoUserInfo
{
    public string UserID = string.Empty;
    public string UserDYID = string.Empty;
    public string Ticket = string.Empty;
    public bool IsReadTicket = false;
}

// 与DY平台的连接: 标准输入输出, 一行一个消息
public class GameFifo
{
    public static FifoUserInfo UserInfo = new FifoUserInfo();
    /// <summary>
    /// Slots are indexed by device number. Cmd and Status lines reach only slots 1 and 2, because
    /// they require 0 &lt; Dev &lt; Length.
    /// </summary>
    public static FifoDevice[] Devices = new FifoDevice[] { new FifoDevice(), new FifoDevice(), new FifoDevice() };
    public static string InputText = string.Empty;
    public static bool InputTextVisabled = false;
    public static bool IsCheckDevice = true;
    public static bool DebugMode = false;
    public static string Version = "1.0";
    public static bool IsAndroid = false;
    /// <summary>
    /// AddLog keeps at most the 20 newest entries, oldest first.
    /// </summary>
    public static ArrayList FiFoLogs = new ArrayList();

    /// <summary>
    /// The reader thread appends here and GetMsg removes; both do so inside lock(Lines).
    /// </summary>
    static ArrayList Lines = new ArrayList();
    static bool IsConnect = true;

    /// <summary>
    /// Runs on first use of GameFifo, which starts the reader then. As a background thread, it does
    /// not keep the process alive.
    /// </summary>
    static GameFifo()
    {
        Thread work = new Thread(ReadThread);
        work.IsBackground = true;
        work.Start();
    }

    static void ReadThread()
    {
        while (IsConnect)
        {
            string Line = Console.ReadLine();
            if (Line == null)
                break;
            Receive(Line);
        }
    }

    /// <summary>
    /// The reader checks the flag only after its blocking ReadLine returns, so it stops after one
    /// more line or at end of input.
    /// </summary>
    public static void StopConnect()
    {
        IsConnect = false;
    }

    // 收到平台的一行
    public static void Receive(string Line)
    {
        lock (Lines)
        {
            Lines.Add(Line);
        }
    }

    // 处理所有资讯, 取出下一个命令放入其设备的FifoMessage
    public static string GetMsg()
    {
        // Every FifoMessage is cleared on each call, so a command stays visible only until the
        // next GetMsg.
        for (int i = 0; i < Devices.Length; i++)
            Devices[i].FifoMessage = string.Empty;
        string Cmd = string.Empty;
        lock (Lines)
        {
            int Index = 0;
            while (Index < Lines.Count)
            {
                string Line = (string)Lines[Index];
                if (Line.StartsWith("Cmd="))
                {
                    // Only the first well-formed command is taken per call; later Cmd lines stay
                    // queued for later calls. Example: queue "Cmd=1,Start", "UserID=7",
                    // "Cmd=2,Fire" returns "Start", sets UserID and leaves "Cmd=2,Fire".
                    if (Cmd != string.Empty)
                    {
                        Index++;
                        continue;
                    }
                    // Splits at the first comma only, so the command may contain commas:
                    // "Cmd=2,A,B" gives device 2 and command "A,B".
                    string[] Datas = Line.Substring(4).Split(new char[] { ',' }, 2);
                    int Dev;
                    if (Datas.Length == 2 && int.TryParse(Datas[0], out Dev) && Dev > 0 && Dev < Devices.Length)
                    {
                        Cmd = Datas[1];
                        Devices[Dev].FifoMessage = Cmd;
                    }
                }
                else
                {
                    ReadInfo(Line);
                }
                // Removes malformed Cmd lines and info lines alike. Index stays put because
                // RemoveAt shifts the remaining lines down.
                Lines.RemoveAt(Index);
            }
        }
        return Cmd;
    }

    static void ReadInfo(string Line)
    {
        // The key runs up to the first '=', so a value may contain '='. Lines without '=' are
        // dropped and not logged.
        int Pos = Line.IndexOf('=');
        if (Pos < 0)
            return;
        string Key = Line.Substring(0, Pos);
        string Value = Line.Substring(Pos + 1);
        AddLog(Line);
        if (Key == "UserID")
            UserInfo.UserID = Value;
        else if (Key == "UserDYID")
            UserInfo.UserDYID = Value;
        else if (Key == "Ticket")
        {
            UserInfo.Ticket = Value;
            UserInfo.IsReadTicket = true;
        }
        else if (Key == "Input")
            InputText = Value;
        else if (Key == "Status")
        {
            string[] Datas = Value.Split(',');
            int Dev;
            // Expects "dev,name", where name is an enumDeviceStatus name such as Ready. An unknown
            // name makes Enum.Parse throw, and the exception leaves GetMsg.
            if (Datas.Length == 2 && int.TryParse(Datas[0], out Dev) && Dev > 0 && Dev < Devices.Length)
                Devices[Dev].Status = (enumDeviceStatus)Enum.Parse(typeof(enumDeviceStatus), Datas[1]);
        }
    }

    /// <summary>
    /// Uses device number 0, so SendMsg("Ready") writes "FIFO&gt;0,Ready".
    /// </summary>
    public static void SendMsg(string Msg)
    {
        SendMsg(0, Msg);
    }

    public static void SendMsg(int Dev, string Msg)
    {
        Console.WriteLine("FIFO>" + Dev + "," + Msg);
    }

    public static void SendDevMsg(int Dev, string Msg)
    {
        SendMsg(Dev, Msg);
    }

    /// <summary>
    /// Dev must be 0 to 2, or indexing Devices throws. SetFifoScene(1, 3) records scene 3 and
    /// writes "FIFO&gt;1,Scene=3".
    /// </summary>
    public static void SetFifoScene(int Dev, int Scene)
    {
        Devices[Dev].FifoNowScene = Scene;
        SendMsg(Dev, "Scene=" + Scene);
    }

    public static void AddLog(string Log)
    {
        FiFoLogs.Add(Log);
        if (FiFoLogs.Count > 20)
            FiFoLogs.RemoveAt(0);
    }
}
