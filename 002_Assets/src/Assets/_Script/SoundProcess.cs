/*
 * Plays music and sound effects through a pool of AudioSources on one persistent object, with one
 * source per SoundType slot. Awake creates two looping sources, the first used for music, followed
 * by non-looping ones up to SoundType.Max, and the static methods index the pool by SoundType.
 * Clips are loaded from Resources under Audio/ and cached by name. A comma-separated name plays
 * its first clip at once and queues the rest; Update starts each queued clip when that source
 * falls silent.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using System.Collections;
using DyGame;

public class SoundProcess : MonoBehaviour
{
    /// <summary>
    /// SoundPlayNow sets a source's volume directly to these levels, while SetSoundVolume scales a
    /// requested volume by them.
    /// </summary>
    public static float SoundLevel = 0.75f;
    public static float MusicLevel = 0.5f;

    public static void Init()
    {
        GlobalSetting.Init();
    }

    //--- 場景結束 ---
    void OnApplicationQuit()
    {
        SoundStopAll();
    }

    void OnLevelWasLoaded(int level)
    {
    }

    //性質：一開始就會執行
    //用途：初始化
    void Awake()
    {
        // Me is the instance that runs the coroutines for SoundPlayWait.
        Me = this;
        GlobalSetting.Init();
        //--- 設定遊戲一開始啟動時就不刪除 ---
        DontDestroyOnLoad(gameObject);

        //--- 音樂 AudioSource ---
        for (int i = 0; i < 2; i++)
        {
            AudioSource audio = gameObject.AddComponent<AudioSource>();
            audio.loop = true;
            Audios.Add(audio);
        }

        //--- 音效 AudioSource ---
        for (int i = Audios.Count; i <= (int)SoundType.Max; i++)
        {
            // The loop starts after the two looping sources and runs through SoundType.Max
            // inclusive, so every index from 0 to Max exists in Audios.
            AudioSource audio = gameObject.AddComponent<AudioSource>();
            audio.loop = false;
            Audios.Add(audio);
        }
    }

    //性質：在第一的Updata執行前會先執行
    //用途：主要是在程式一開始初始化過程使用
    void Start()
    {
    }

    //性質：第一次執行會在Start之後
    //用途：一般遊戲邏輯，跑個每幀執行一次
    void Update()
    {
        // Chained clips wait until their source finishes, and at most one queued clip starts per
        // frame.
        if (SoundIDQueue.Count == 0) return;
        AudioSource audio = (AudioSource)Audios[(int)SoundIDQueue[0]];
        if (audio.isPlaying) return;
        int ID = (int)SoundIDQueue[0];
        string Name = (string)SoundNameQueue[0];
        SoundIDQueue.RemoveAt(0);
        SoundNameQueue.RemoveAt(0);
        SoundPlayNow((SoundType)ID, Name);
    }

    //--- 播放背景音樂 ---
    public static void MusicPlay(string MusicName)
    {
        AudioSource audio = (AudioSource)Audios[0];
        string Name = MusicName;
        // A repeat of the same song is skipped only while it is still playing, so a stopped song
        // can be played again.
        if (NowSongName == Name && audio.isPlaying == true) return;

        NowSongName = Name;
        SoundPlayNow(SoundType.Music, Name);
    }

    public static void SoundPlayNow(SoundType SType, string SoundName)
    {
        int nID = (int)SType;
        float setVol = 0;
        AudioSource audio = (AudioSource)Audios[nID];

        // Each clip is loaded once and kept in Sounds; a missing resource is cached as null.
        if (Sounds.Contains(SoundName) == false)
            Sounds.Add(SoundName, (AudioClip)Resources.Load("Audio/" + SoundName));

        audio.clip = (AudioClip)Sounds[SoundName];

        if (audio.isPlaying) audio.Stop();

        // Sets the base level, replacing any earlier SetSoundVolume.
        if (nID == (int)SoundType.Music)
        {
            setVol = MusicLevel;
        }
        else
        {
            setVol = SoundLevel;
        }
        audio.volume = setVol;
        audio.Play();
    }

    //--- 播放音效 ---
    public static void SoundPlay(SoundType SType, string SoundName)
    {
        int nID = (int)SType;
        if (Audios.Count == 0) Init();

        // A new effect clears any pending chain. Example: "a,b,c" plays a now and queues b and
        // then c on the same source.
        SoundIDQueue.Clear();
        SoundNameQueue.Clear();

        if (SoundName.IndexOf(",") >= 0)
        {
            string[] Datas = SoundName.Split(",".ToCharArray());
            SoundName = Datas[0];
            for (int i = 1; i < Datas.Length; i++)
            {
                SoundIDQueue.Add(nID);
                SoundNameQueue.Add(Datas[i]);
            }
        }
        SoundPlayNow((SoundType)nID, SoundName);
    }

    public static bool IsSoundPlaying(SoundType SType)
    {
        int nID = (int)SType;
        if (Audios.Count == 0) Init();
        AudioSource audio = (AudioSource)Audios[nID];

        return audio.isPlaying;
    }

    //--- 暫停播放音效 ---
    public static void SoundPause(SoundType SType)
    {
        int nID = (int)SType;
        if (Audios.Count == 0) Init();
        AudioSource audio = (AudioSource)Audios[nID];
        audio.Pause();
    }

    //--- 停止播放音效 ---
    public static void SoundStop(SoundType SType)
    {
        int nID = (int)SType;
        if (Audios.Count == 0) Init();
        AudioSource audio = (AudioSource)Audios[nID];
        audio.Stop();
    }

    public static void SoundStopAll()
    {
        foreach (AudioSource audio in Audios)
        {
            audio.Stop();
        }
    }

    //--- 播放音效 ---
    public static void SoundPlay(SoundType SType, string SoundName, float Vol)
    {
        SoundPlay(SType, SoundName);
        // Volume is applied after playback starts and replaces the base level that SoundPlayNow
        // set.
        SetSoundVolume(SType, Vol);
    }

    /// <summary>
    /// Example: fVol 0.8 for an effect gives 0.8 × 0.75 = 0.6. Results are clamped to the range 0
    /// to 1.
    /// </summary>
    public static void SetSoundVolume(SoundType SType, float fVol)
    {
        int nID = (int)SType;
        if (Audios.Count == 0) Init();
        if (nID == (int)SoundType.Music)
        {
            fVol *= MusicLevel;
        }
        else
        {
            fVol *= SoundLevel;
        }

        if (fVol < 0) fVol = 0;
        else if (fVol > 1) fVol = 1;

        AudioSource audio = (AudioSource)Audios[nID];
        audio.volume = fVol;
    }

    public static void SoundPlayWait(SoundType SType, float WaitTime, string SoundName)
    {
        Me.SetSoundPlayWait(SType, WaitTime, SoundName);
    }

    public void SetSoundPlayWait(SoundType SType, float WaitTime, string SoundName)
    {
        StartCoroutine(Me.PlaySoundThred(SType, WaitTime, SoundName));
    }

    /// <summary>
    /// WaitTime is an absolute Time.time deadline, not a delay; the clip starts on the first frame
    /// at or after it.
    /// </summary>
    public IEnumerator PlaySoundThred(SoundType SType, float WaitTime, string SoundName)
    {
        while (WaitTime > Time.time) yield return 1;
        SoundPlayNow(SType, SoundName);
    }


    private static Hashtable Sounds = new Hashtable();
    private static ArrayList Audios = new ArrayList();

    private static string NowSongName = string.Empty;
    /// <summary>
    /// These are parallel queues: entry i of each holds the source index and clip name of one
    /// pending sound.
    /// </summary>
    private static ArrayList SoundIDQueue = new ArrayList();
    private static ArrayList SoundNameQueue = new ArrayList();
    private static SoundProcess Me = null;
}
