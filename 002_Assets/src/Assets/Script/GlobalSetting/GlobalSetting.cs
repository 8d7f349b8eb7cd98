/*
 * Keeps game-wide settings and one persistent object that applies them. Awake loads saved sound,
 * music, resolution, quality and help levels from PlayerPrefs, caps the screen resolution, keeps
 * the object across scene loads, adds the audio listener, sound and FPS components, and
 * initializes the device and UI processes. Update runs two timed jobs that static calls arm:
 * resending the current scene to the two devices, and quitting the application one second after
 * ExitGame. Both ExitGame and application quit log out of the server.
 */
using UnityEngine;
using DyCommonData;

public class GlobalSetting : MonoBehaviour
{
    public static int DefaultQualityLevel = 0; //0,1,Ultra
    public static int DefaultResolutionLevel = 1; //0:800x480,1:1280 x 720
    public static int DefaultHelpLevel = 1; //0:On,1:Off
    public static float DefaultSoundLevel = 0.5f;
    public static float DefaultMusicLevel = 0.5f;

    public static int ResolutionLevel;//0:800x480,1:1280 x 720
    public static int QualityLevel = 0; //0,1,Ultra
    public static int UploadScoreLevel = 0; //0.Good, 1.Normal
    public static int HelpLevel = 0; //0:On,1:Off

    private static int ResolutionX;
    private static int ResolutionY;

    /// <summary>
    /// Zero means no exit is pending; any other value is the realtimeSinceStartup at which Update
    /// quits.
    /// </summary>
    private static float ExitTime = 0;
    public static bool IsExitTime = false;

    public static int OldScene = 0;
    /// <summary>
    /// Starts at 3, so Update resends nothing until SetFifoScene has been called at least once.
    /// </summary>
    public static int SetSceneCount = 3;
    public static float SetSceneTime = 0;

    /// <summary>
    /// Creates the settings object only when none named GlobalSetting exists. The name is set
    /// before AddComponent, so the Init call made from the new component's Awake finds this object
    /// and does not create another.
    /// </summary>
    public static void Init()
    {
        GameObject obj = GameObject.Find("GlobalSetting");
        if (obj)
        {
            return;
        }
        obj = new GameObject();
        obj.name = "GlobalSetting";
        obj.AddComponent<GlobalSetting>();
    }
    void Start()
    {

    }

    void Update()
    {
        // Resends the last scene about once a second until it has been sent three times.
        // SetFifoScene(5) sets the count to 1; Update calls it again after 1 s (count 2) and after
        // 2 s (count 3), after which this condition fails.
        if (OldScene > 0 && SetSceneCount < 3 && Time.realtimeSinceStartup > SetSceneTime + 1)
        {
            SetFifoScene(OldScene);
        }

        if (ExitTime == 0)
        {
            return;
        }
        if (Time.realtimeSinceStartup > ExitTime)
        {
            Debug.Log("<<ExitGame>>");
            ExitTime = 0;
            Application.Quit();
        }
    }
    public static void SetQualitySetting()
    {
        if (GameFifo.IsAndroid) return;
    }
    /// <summary>
    /// Caps the native size read in Awake. Level 0 uses 800x480, and levels 1 and 2 use 1280x720,
    /// but only when the screen is at least that wide; a narrower screen, or any other level, keeps
    /// its own size.
    /// </summary>
    public static void SetResolutionLevel()
    {
        int x = ResolutionX;
        int y = ResolutionY;
        float rate = y * 100.0f / x;
        if (ResolutionLevel == 0)
        {
            if (x >= 800)
            {
                x = 800;
                y = 480;
            }
        }
        else if (ResolutionLevel == 1)
        {
            if (x >= 1280)
            {
                x = 1280;
                y = 720;
            }
        }
        else if (ResolutionLevel == 2)
        {
            if (x >= 1280)
            {
                x = 1280;
                y = 720;
            }
        }
        Screen.sleepTimeout = 0;
        Screen.SetResolution(x, y, true);
        Screen.fullScreen = true;
    }

    void OnApplicationQuit()
    {
        GameFifo.StopConnect();
        ServerProcess.Instance.Logout();
    }
    void Awake()
    {
        SoundProcess.SoundLevel = PlayerPrefs.GetFloat("SoundLevel", DefaultSoundLevel);
        SoundProcess.MusicLevel = PlayerPrefs.GetFloat("MusicLevel", DefaultMusicLevel);
        ResolutionLevel = PlayerPrefs.GetInt("ResolutionLevel", DefaultResolutionLevel);
        QualityLevel = PlayerPrefs.GetInt("QualityLevel", DefaultQualityLevel);
        HelpLevel = PlayerPrefs.GetInt("HelpLevel", DefaultHelpLevel);
        // The native size must be stored before SetResolutionLevel runs, because that method reads
        // these fields rather than the screen.
        ResolutionX = Screen.currentResolution.width;
        ResolutionY = Screen.currentResolution.height;
        SetResolutionLevel();
        SetQualitySetting();

        DontDestroyOnLoad(gameObject);
        Init();

        gameObject.AddComponent<AudioListener>();
        gameObject.AddComponent<SoundProcess>();
        gameObject.AddComponent<FPS>();

        DeviceProcess.Init();
        UIProcess.Init();
    }

    /// <summary>
    /// Only the first call while an exit is pending does anything. It fades the game camera, logs
    /// out, sends CloseGame to both devices and schedules Update to quit one second later.
    /// </summary>
    public static void ExitGame()
    {
        if (ExitTime != 0)
        {
            return;
        }
        GameObject obj = GameObject.Find("GameCamera");
        CameraProcess process = obj.GetComponent<CameraProcess>();
        process.FadeOut(1.0f);

        ServerProcess.Instance.Logout();
        GameFifo.SendDevMsg((int)enumDev.Fifo1, "CloseGame");
        GameFifo.SendDevMsg((int)enumDev.Fifo2, "CloseGame");

        ExitTime = Time.realtimeSinceStartup + 1.0f;
        Debug.Log("ExitGame  ExitTime=" + ExitTime);
    }

    public static void SetFifoScene(int Scene)
    {
        SetSceneTime = Time.realtimeSinceStartup;
        // Sending the same scene again counts up toward the limit of three sends; a different
        // scene restarts the count at 1.
        if (OldScene == Scene)
        {
            SetSceneCount++;
        }
        else
        {
            SetSceneCount = 1;
        }
        OldScene = Scene;
        // A device not in the Connect state is skipped, but the attempt still counts toward the
        // three sends.
        if (GameFifo.Devices[(int)enumDev.Fifo1].Status == enumDeviceStatus.Connect)
        {
            GameFifo.SetFifoScene((int)enumDev.Fifo1, Scene);
        }
        if (GameFifo.Devices[(int)enumDev.Fifo2].Status == enumDeviceStatus.Connect)
        {
            GameFifo.SetFifoScene((int)enumDev.Fifo2, Scene);
        }
    }
}
