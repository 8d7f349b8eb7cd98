/*
 * Moves one fish sprite along a time-based path. Move takes the shared game time, looks up the
 * path position, eases the object toward it, turns and mirrors it to face its heading, and swaps
 * textures according to the distance travelled. Catch and GetScore each replace the fish's path
 * with a three-point path built from the current spot, a tumble area and a target, and change the
 * state that Move branches on. A caught fish struggles and fades, switches to GetScore at 80% of
 * its path or when the path ends, and its state becomes None once the score path ends so the owner
 * can recycle it.
 */
using UnityEngine;
using System.Collections;

public class FishProcess : MonoBehaviour
{
    public Texture2D[] AnimPics = null;
    /// <summary>
    /// Texture cache shared by every fish, keyed "name/anim" and filled by GetAnimPics, so each
    /// animation is loaded from Resources only once.
    /// </summary>
    static Hashtable FishAnims = new Hashtable();

    // 鱼的当前位置
    public PathPostion NowPostion = new PathPostion();
    // 鱼的数据结构
    public FishData Fish = null;

    public GameObject FishObj;
    public float CatchTime = 0f;

    // 图片序号
    int AnimIndex = 0;
    // 改变图片的间隔累计
    public float AnimDeltaTime = 0f;
    // 移动位置的 Z 序
    static float PositionMoveLayer = 1.25f;
    // 捕获位置的 Z 序
    static float PositionCatchLayer = -0.4f;
    // 得分位置的 Z 序
    static float PositionGetScoreLayer = -0.5f;
    // 当前的状态
    public FishState State = FishState.None;
    // 角度相关
    Vector3 CurrentPosition = Vector3.zero;
    public Vector3 BaseScale = Vector3.one;

    // 得分时闪动光点的方向系数(-1 ~ 1)
    float EffectDirection = 0f;
    // 得分时闪动光点的旋转速度
    float EffectSpeed = 0f;
    // 捕获者的玩家编号
    public int CatchPlayerID = 0;

    public void Init(FishData f, int SystemTime)
    {
        CatchTime = 0;
        Fish = f;
        FishObj = transform.Find("Fish").gameObject;

        // Size is scaled by 0.05 on every axis, so Size 20 gives scale 1. Catch's struggle growth
        // is added on top of this base.
        BaseScale = Vector3.one * Fish.Size * 0.05f;
        transform.position = GetNowPostion(SystemTime);
        CurrentPosition = Vector3.zero;
        transform.localScale = BaseScale;

        // Samples the path 100 ms ahead to find the heading, and makes x negative when the fish
        // moves left so it starts out facing its direction of travel.
        Vector3 Direction = GetNowPostion(SystemTime + 100) - transform.position;
        Vector3 NewScale = transform.localScale;
        NewScale.x = Mathf.Abs(NewScale.x);
        if (Direction.x < 0)
        {
            NewScale.x = -NewScale.x;
        }
        if (transform.localScale.x != NewScale.x)
        {
            transform.localScale = NewScale;
        }
      
        Swim(SystemTime);
    }

    /// <summary> 
    /// 设置动作
    /// </summary> 
    public void SetAction(string sName, string sAnim)
    {
        Texture2D[] Texture = GetAnimPics(sName, sAnim);
        if (Texture == null)
        {
            return;
        }

        AnimIndex = 0;
        AnimDeltaTime = 0;
        AnimPics = Texture;
        FishObj.renderer.material.mainTexture = AnimPics[AnimIndex];
    }

    /// <summary> 
    /// 游动
    /// </summary> 
    public void Swim(int SystemTime)
    {
        State = FishState.Swim;
        NowPostion = Fish.Path.GetNowPostion(SystemTime);
        UITool.SetObjectLayer(this.gameObject, PositionMoveLayer);
        UITool.SetObjectColorAlpha(FishObj, 1);
        SetAction(Fish.Name, "Swim");
    }

    /// <summary> 
    /// 捕获
    /// </summary> 
    public void Catch(int PlayerID, int SystemTime)
    {
        CatchPlayerID = PlayerID;

        State = FishState.Catch;
        NowPostion = Fish.Path.GetNowPostion(SystemTime);
        CatchTime = SystemTime;
        UITool.SetObjectLayer(this.gameObject, PositionCatchLayer);
        UITool.SetObjectColorAlpha(FishObj, 1);
        SetAction(Fish.Name, "Struggle");


        // Builds a three-point path made of the catch spot, a tumble area and a random landing
        // area, and installs it from the current time.
        ArrayList NewPath = new ArrayList();

        PathPostion NowPos = Fish.Path.GetNowPostion(SystemTime);

        PathArea PathAreaTumble = new PathArea(
            "2",
            1,
            0,
            0,
            0,
            0,
            Random.Range(300, 800));

        // Because Random.Range on ints excludes its maximum, the landing x falls in [x - 250, x +
        // 250) and y in [y - 50, y + 350) around the catch point.
        PathArea PathAreaEnd = new PathArea(
            "3",
            1,
            NowPos.x - 250 + Random.Range(0, 500),
            NowPos.y - 50 + Random.Range(0, 400),
            50,
            50,
            Random.Range(300, 800));

        // The tumble area is sized after the end area because it depends on the end's y. A start y
        // of 500 and an end y of 700 give a height of 40 and y = 500 - 60 - 40 = 400, so the path
        // first swings away from the end.
        PathAreaTumble.width = PathData.ViewBound.width / 6;
        PathAreaTumble.height = (int)(Mathf.Abs(PathAreaEnd.y - NowPos.y) * 0.2f);
        PathAreaTumble.x = NowPos.x - PathAreaTumble.width / 2;
        PathAreaTumble.y = (int)(NowPos.y - (PathAreaEnd.y - NowPos.y) * 0.3f) - PathAreaTumble.height;

        // 开始
        NewPath.Add(new PathArea("1", 1, NowPos.x, NowPos.y, 0, 0, 0));
        NewPath.Add(PathAreaTumble);
        NewPath.Add(PathAreaEnd);
        Fish.SetPathByListAtWorld(SystemTime, NewPath);
    }

    /// <summary> 
    /// 得分
    /// </summary> 
    public void GetScore(int SystemTime)
    {
        State = FishState.GetScore;
        NowPostion = Fish.Path.GetNowPostion(SystemTime);
        CatchTime = SystemTime;
        // Takes the current scale, including any struggle growth and mirroring, as the base that
        // Move shrinks from.
        BaseScale = transform.localScale;
        UITool.SetObjectLayer(this.gameObject, PositionGetScoreLayer);
        UITool.SetObjectColorAlpha(FishObj, 1);
        transform.localScale = BaseScale;
        SetAction("Effect", "sparkle");

        // Random spin direction and speed for the sparkle, read by Move's GetScore branch.
        EffectDirection = Random.Range(-1f, 1f);
        EffectSpeed = Random.Range(2f, 6f);

        Rect ScoreRect = GameProcess.GameScoreRect1P;
        if (CatchPlayerID == 2)
        {
            ScoreRect = GameProcess.GameScoreRect2P;
        }

        ArrayList NewPath = new ArrayList();

        PathPostion NowPos = Fish.Path.GetNowPostion(SystemTime);

        PathArea PathAreaTumble = new PathArea(
            "2",
            1,
            0,
            0,
            0,
            0,
            Random.Range(300, 900));

        PathArea PathAreaEnd = new PathArea(
            "3",
            1,
            (int)ScoreRect.x,
            (int)ScoreRect.y,
            (int)ScoreRect.width,
            (int)ScoreRect.height,
            Random.Range(300, 900));

        PathAreaTumble.width = PathData.ViewBound.width / 4;
        PathAreaTumble.height = (int)(Mathf.Abs(PathAreaEnd.y - NowPos.y) * 0.2f);
        PathAreaTumble.x = NowPos.x - PathAreaTumble.width / 2;
        // Unlike Catch, the offset here is added toward the end: a start y of 500 and an end y of
        // 320 give a height of 36 and y = 500 - 54 - 36 = 410.
        PathAreaTumble.y = (int)(NowPos.y + (PathAreaEnd.y - NowPos.y) * 0.3f) - PathAreaTumble.height;

        // 开始
        NewPath.Add(new PathArea("1", 1, NowPos.x, NowPos.y, 0, 0, 0));
        NewPath.Add(PathAreaTumble);
        NewPath.Add(PathAreaEnd);
        Fish.SetPathByListAtWorld(SystemTime, NewPath);
    }

    /// <summary> 
    /// 游动
    /// </summary> 
    public void Move(int SystemTime)
    {
        // A fish in state None is not moved. RemoveFish and the end of the score path both set
        // this state.
        if (State == FishState.None)
        {
            return;
        }

        // Kept so the distance travelled this call can drive the texture frame rate below.
        PathPostion OldPostion = NowPostion;

        NowPostion = Fish.Path.GetNowPostion(SystemTime);
        Vector3 NowPosition = UITool.GetWorldPostion(NowPostion);
        if (State == FishState.Swim)
        {
            NowPosition.z = PositionMoveLayer;
            // 计算旋转角度
            if (NowPosition != transform.position)
            {
                Quaternion LookRot = Quaternion.LookRotation(NowPosition - transform.position, Vector3.forward);
                // Turns gradually toward the new point; the slerp factor is deltaTime, so the turn
                // speed depends on frame time.
                transform.rotation = Quaternion.Slerp(transform.rotation, LookRot, Time.deltaTime * 1f);

                Vector3 Direction = NowPosition - transform.position;
                // Mirrors only when the horizontal movement is more than a fifth of the vertical,
                // so nearly vertical moves don't flip the sprite back and forth.
                if (Mathf.Abs(Direction.x) * 5f > Mathf.Abs(Direction.y))
                {
                    Vector3 NewScale = transform.localScale;
                    NewScale.x = Mathf.Abs(NewScale.x);
                    if (Direction.x < 0)
                    {
                        NewScale.x = -NewScale.x;
                    }
                    if (transform.localScale.x != NewScale.x)
                    {
                        transform.localScale = NewScale;
                    }
                }
            }
        }

        if (State == FishState.Catch)
        {
            if (Fish.Path.EndTime < SystemTime)
            {
                // 时间结束，从技术上应该得分
                GetScore(SystemTime);
                return;
            }
            NowPosition.z = PositionCatchLayer;
            // Fraction of the catch path already elapsed. Past 0.8 the fish moves on to scoring,
            // so the last part of this path is never shown.
            float PercentTrun = (1.0f) * Fish.Path.GetThrowTime(SystemTime) / Fish.Path.TotalTime;
            if (PercentTrun > 0.8f)
            {
                GetScore(SystemTime);
                return;
            }
            if (PercentTrun > 0.5f)
            {
                // Fades from the half-way point: alpha is 1 - (p - 0.5) * 3, which gives 0.4 at
                // 0.7 and 0.1 at 0.8.
                UITool.SetObjectColorAlpha(FishObj, 1 - (PercentTrun - 0.5f) * 3);
            }
            // 鱼产生挣扎的膨胀效果
            transform.localScale = BaseScale + Vector3.one * PercentTrun * 3;  
            if (NowPosition != transform.position)
            {
                Quaternion LookRot = Quaternion.LookRotation(NowPosition - transform.position, Vector3.forward);
                transform.rotation = Quaternion.Slerp(transform.rotation, LookRot, Time.deltaTime * 1f);
            }
        }
        else if (State == FishState.GetScore)
        {
            if (Fish.Path.EndTime < SystemTime)
            {
                // 时间结束， 删除
                State = FishState.None;
                return;
            }
            NowPosition.z = PositionGetScoreLayer;
            float PercentTrun = (1.0f) * Fish.Path.GetThrowTime(SystemTime) / Fish.Path.TotalTime;
            // Shrinks steadily to half the base size by the end of the path.
            transform.localScale = BaseScale * (1 - PercentTrun * 0.5f);  // 缩小

            Quaternion LookRot = Quaternion.LookRotation((transform.TransformDirection(1, 0, 0) - transform.position) * EffectDirection, Vector3.forward);
            transform.rotation = Quaternion.Slerp(transform.rotation, LookRot, Time.deltaTime * EffectSpeed);
        }

        if (AnimPics != null)
        {

            float dis = PathPostion.Distance(OldPostion, NowPostion);
            AnimDeltaTime += dis;
            // 设定更换图片，运动速度可以影响图片的变换效果，显得鱼动起来有板有眼
            if (AnimDeltaTime >= Fish.AnimTime)
            {
                AnimDeltaTime -= Fish.AnimTime;
                if (AnimDeltaTime >= Fish.AnimTime)
                {
                    AnimDeltaTime = Fish.AnimTime;
                }
                // 更换图片跳转
                AnimIndex++;
                if (AnimIndex >= AnimPics.Length)
                {
                    AnimIndex = 0;
                }
                // 替换纹理图片
                FishObj.renderer.material.mainTexture = AnimPics[AnimIndex];
            }
        }

        // A jump of more than 1 unit, such as a new path or a reused pool object, snaps the fish
        // into place and resets the SmoothDamp velocity; smaller gaps are eased over about 0.2 s.
        if (Vector3.Distance(transform.position, NowPosition) > 1)
        {
            transform.position = NowPosition;
            CurrentPosition = Vector3.zero;
        }
        // 运行动作，鱼朝着目标移动，角度也逐渐变化对准目标
        transform.position = Vector3.SmoothDamp(transform.position, NowPosition, ref CurrentPosition, 0.2f);
    }

    public Vector3 GetNowPostion(int SystemTime)
    {
        PathPostion NowPostion = Fish.Path.GetNowPostion(SystemTime);
        return UITool.GetWorldPostion(NowPostion);
    }

    public static Texture2D[] GetAnimPics(string sName, string sAnim)
    {
        string Key = sName + "/" + sAnim;
        if (FishAnims.Contains(Key))
        {
            return (Texture2D[])FishAnims[Key];
        }

        Texture2D[] vAnims = null;
        ArrayList AnimList = new ArrayList();

        string Path = "Photos/Fish/" + Key;
        // Looks for frames with the suffixes 01 to 09. Missing numbers are skipped, so the array
        // holds only the frames found, in number order.
        for (int i = 1; i < 10; i++)
        {
            Texture2D p = (Texture2D)Resources.Load(Path + i.ToString("00"));
            if (p != null)
            {
                AnimList.Add(p);
            }
        }
        // A missing animation is logged and not cached, so each later request tries the load
        // again.
        if (AnimList.Count == 0)
        {
            Debug.LogError("Anim not found! Name : " + Path);
            return null;
        }
        vAnims = new Texture2D[AnimList.Count];
        for (int i = 0; i < AnimList.Count; i++)
        {
            vAnims[i] = (Texture2D)AnimList[i];
        }
        FishAnims[Key] = vAnims;
        return vAnims;
    }

}
