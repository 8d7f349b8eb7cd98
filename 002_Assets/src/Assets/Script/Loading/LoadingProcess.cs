/*
 * Shows a loading screen from a prefab: a turtle swims across as a progress bar while a separate
 * icon cycles its frames. Show creates the prefab on first use, and its Awake sets Me. Show then
 * starts a coroutine that eases the displayed progress toward the static LoadingStep and sets
 * IsFinish once progress reaches 100. Hide deactivates the screen and clears IsEnabled, which ends
 * the coroutine loop.
 */
using System.Collections.Generic;
using UnityEngine;
public class LoadingProcess : MonoBehaviour
{
    public static LoadingProcess Me = null;
    /// <summary>
    /// Instantiating the prefab runs its Awake, which sets Me, so Show can use Me right after this
    /// call.
    /// </summary>
    public static void Init()
    {
        GameObject obj = GameObject.Find("LoadingProcess");
        if (!obj && !Me)
        {
            obj = (GameObject)GameObject.Instantiate(Resources.Load("PrefabUI/LoadingProcess"));
            obj.name = "LoadingProcess";
        }
    }
    public static bool IsEnabled = false;
    public static bool IsFinish = false;
    public static int LoadingStep = 0;
    GameObject LoadingPlayer;

    public Texture2D[] AnimPics;
    /// <summary>
    /// Local x positions of the turtle at 0 and at 100 percent progress.
    /// </summary>
    float StartPos = 0.4783036f, EndPos = -0.5082892f;
    float LoadingTimeStep = 0;
    /// <summary>
    /// Distance the turtle must move, in local units, to advance one swim frame.
    /// </summary>
    float AnimTime = 0.02f;
    int AnimIndex = 0;
    float AnimDeltaTime = 0;

    public Texture2D[] LoadingPics;
    GameObject LoadingObject;
    int LoadingIndex = 0;
    float LoadingDeltaTime = 0;
    float LoadingAnimTime = 0.2f;
    public static void Show()
    {
        IsEnabled = true;
        Init();
        LoadingStep = 0;
        Me.ShowLoading();
    }
    public static void Hide()
    {
        IsEnabled = false;
        Me.HideLoading();
    }
    void Awake()
    {
        Me = this;
        LoadingPlayer = transform.Find("turtle").gameObject;
        LoadingObject = transform.Find("loading").gameObject;

        AnimPics = FishProcess.GetAnimPics("Turtle", "Swim");
        LoadingPics = UIProcess_Base.GetAnimPics("Loading");

        UITool.SetObjectActive(gameObject, false);
    }
    public void ShowLoading()
    {
        AnimIndex = 0;
        UITool.SetObjectActive(gameObject, true);
        StartCoroutine(LoadingThred());
    }
    public void HideLoading()
    {
        UITool.SetObjectActive(gameObject, false);
        IsEnabled = false;
    }
    public System.Collections.IEnumerator LoadingThred()
    {
        IsEnabled = true;
        IsFinish = false;
        LoadingTimeStep = 0;

        Vector3 pos = LoadingPlayer.transform.localPosition;
        while (IsEnabled)
        {
            // This check comes before this pass's update, so IsFinish becomes true one pass after
            // progress reaches 100.
            if (LoadingTimeStep >= 100)
            {
                IsFinish = true;
            }
            if (!DeviceProcess.IsEnabled)
            {
                // While no device is active, progress also creeps forward by 5 per second on its
                // own.
                LoadingTimeStep += Time.deltaTime*5.0f;
            }
            if (LoadingTimeStep < LoadingStep)
            {
                // Closes 30% of the remaining gap each pass: with LoadingStep 50 and progress 0,
                // it goes 15, then 25.5, then 32.85, and so on.
                LoadingTimeStep += (LoadingStep - LoadingTimeStep) * 0.3f;
            }
            if (LoadingTimeStep > 100)
            {
                LoadingTimeStep = 100;
            }

            //Spour
            pos.x = StartPos + (EndPos - StartPos) * LoadingTimeStep / 100.0f;

            float dist = Vector3.Distance(LoadingPlayer.transform.localPosition, pos);

            AnimDeltaTime += dist;
            // Swim frames follow distance moved, not time, so the turtle stops animating when
            // progress stalls. Leftover distance is capped at one frame's worth, so even a big
            // jump advances at most one frame per pass.
            if (AnimDeltaTime >= AnimTime)
            {
                AnimDeltaTime = AnimDeltaTime - AnimTime;
                if (AnimDeltaTime >= AnimTime)
                {
                    AnimDeltaTime = AnimTime;
                }
                AnimIndex++;
                if (AnimIndex >= AnimPics.Length)
                {
                    AnimIndex = 0;
                }
                LoadingPlayer.renderer.material.mainTexture = AnimPics[AnimIndex];
            }
            LoadingPlayer.transform.localPosition = pos;

            //Loading
            LoadingDeltaTime += Time.deltaTime;
            if (LoadingDeltaTime >= LoadingAnimTime)
            {
                // Resetting to zero drops the leftover time, so each icon frame lasts at least 0.2
                // s.
                LoadingDeltaTime = 0;
                LoadingIndex++;
                if (LoadingIndex >= LoadingPics.Length)
                {
                    LoadingIndex = 0;
                }
                LoadingObject.renderer.material.mainTexture = LoadingPics[LoadingIndex];
            }
            // Waits one frame. The loop ends on the first pass after Hide clears IsEnabled.
            yield return 1;
        }
    }
}
