/*
 * Draws a debug overlay and measures frame rate, and does both only while GameFifo.DebugMode is
 * set. OnGUI shows the resolution and the smoothed fps, with the GameFifo.FiFoLogs entries stacked
 * above the bottom button bar. Update handles function-key toggles for device checking, device
 * readiness and the server connection flag, then folds the frames counted over each half-second
 * window into the static fps and AvgFPS.
 */
using UnityEngine;

public class FPS : MonoBehaviour {

	public static float fps = 0;
	float lastInterval; // Last interval end time
	float frames = 0; // Frames over current interval
	float updateInterval = 0.5f;
    public static float AvgFPS;

    bool IsShow = false;

	void Start() {
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}

    void OnGUI()
    {
        if (GameFifo.DebugMode)
        {
            // Label
            GUI.Box(new Rect(5, Screen.height - 25, 200, 25), "@" + Screen.width + "x" + Screen.height + " , FPS : " + fps.ToString("f2"));
            // Log toggle
            if (GUI.Button(new Rect(Screen.width - 165, Screen.height - 25, 100, 25), "Log " + (IsShow ? "Hide" : "Show")))
            {
                IsShow = !IsShow;
            }
            // Clear
            if (GUI.Button(new Rect(Screen.width - 55, Screen.height - 25, 50, 25), "Clear"))
            {
                GameFifo.FiFoLogs.Clear();
            }
            // Log
            int Row = 0;
            // Rows are 20 px tall and stack upward so the last one ends 30 px above the bottom:
            // with a height of 1080 and 5 logs the first row starts at 950 and the last ends at
            // 1050, clear of the 25 px bar.
            float FirstY = Screen.height - GameFifo.FiFoLogs.Count * 20 - 30;
            foreach (string Log in GameFifo.FiFoLogs)
            {
                string l = Log;
                if (l.Length > 30)
                {
                    l = l.Substring(0, 30);
                }
                GUI.Box(new Rect(Screen.width - 310, FirstY + Row * 20, 300, 20), l);
                Row++;
            }
        }
    }

    void Update()
    {
        if (!GameFifo.DebugMode)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.F12))
        {
            GameFifo.IsCheckDevice = !GameFifo.IsCheckDevice;
            DeviceProcess.IsCheckDevice = GameFifo.IsCheckDevice;
            GameProcess.UseKeyboard = !GameFifo.IsCheckDevice;
            if (!DeviceProcess.IsCheckDevice)
            {
                DeviceProcess.SetProcessType(EnumDeviceProcessType.None);
            }
        }

        if (Input.GetKeyUp(KeyCode.F1))
        {
            GameFifo.Devices[1].Status = GameFifo.Devices[1].Status == enumDeviceStatus.NoReady ? enumDeviceStatus.Ready : enumDeviceStatus.NoReady;
        }

        if (Input.GetKeyUp(KeyCode.F2))
        {
            GameFifo.Devices[2].Status = GameFifo.Devices[2].Status == enumDeviceStatus.NoReady ? enumDeviceStatus.Ready : enumDeviceStatus.NoReady;
        }

        if (Input.GetKeyUp(KeyCode.F10))
        {
            ServerProcess.IsConnect = !ServerProcess.IsConnect;
        }
        if (Input.GetKeyUp(KeyCode.F11))
        {
            IsShow = !IsShow;
        }

        ++frames;
        float timeNow = Time.realtimeSinceStartup;
        // Frames are counted only after the DebugMode check, so fps reflects only frames run in
        // debug mode; 30 frames over 0.5 s gives a raw rate of 60.
        if (timeNow > lastInterval + updateInterval) {
            float FPS = frames / (timeNow - lastInterval);
            if (fps == 0)
            {
                fps = FPS;
            }
            // Smooths with the old value weighted 3:1, and the first sample seeds fps so it starts
            // at the raw rate. fps 60 and a sample of 40 give (180 + 40) / 4 = 55.
            fps = (fps * 3 + FPS) / 4;

            if (AvgFPS == 0)
            {
                AvgFPS = fps;
            }
            // Smooths more slowly, weighting the old value 4:1 over the already smoothed fps: 60
            // and 55 give (240 + 55) / 5 = 59.
            AvgFPS = (AvgFPS * 4 + fps) / 5;
            frames = 0;
            lastInterval = timeNow;
        }
    }
}
