/*
 * Drives one player's net cursor. Init places it, shows the player icon unless the game mode is
 * AI, and calls Refresh, which reads the current item's size and loads its net frames. Run turns a
 * text command, or mouse input when keyboard mode is on, into a movement, an item use or an item
 * change. ShowItem is meant to be called repeatedly: it picks the animation frame from the use
 * timer that UseItem starts and glides the object toward the player's position. IsItemUsing,
 * UseItemTime, AnimIndex and NowItemSize link these methods, and GetAnimPics keeps loaded frames
 * in a static cache shared by all players.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DyGameClientLib;
using DyCommonData;


//玩家流程控制類別
public class PlayerProcess : MonoBehaviour 
{
	//玩家資料
	public PlayerData Player = null;

	//漁網動畫畫面
	public Texture2D[] AnimPics = null;

	//目前位置
	public PathPostion NowPostion = new PathPostion();

	//之前位置
	private PathPostion OldPostion = new PathPostion();

	//目前動畫編號
	private int AnimIndex = 0;

	//動作時間
	public float AnimDeltaTime = 0;


	//漁網 Layer Z 軸分層配置
	static float PositionMoveLayer = -0.3f;
	static float PositionCatchLayer = 1.3f;

	//漁網移動速度
	public static int MoveSpeed = 3;

	//漁網平滑移動值
	private Vector3 MoveNowPosition = Vector3.zero;

	//目前道具大小
	private int NowItemSize = 0;

	//目前控制的玩家編號
	private int NowControlID = 1;


    #region MonoBehaviour

    /// <summary>
    /// 玩家進入場景
    /// </summary>
    public void Init(PlayerData player)
    {
        //設定位置
        Vector3 vPosition = UITool.GetWorldPostion(new Vector2(0, 0));

        // The move layer is the same depth ShowItem uses whenever the net is not in its catch
        // window.
        vPosition.z = PositionMoveLayer;
        this.gameObject.transform.position = vPosition;

        //設定圖示
        GameObject iconObject = this.transform.Find("icon").gameObject;
        //如果是電腦玩家 就不需要頭像了
        iconObject.SetActive(GameProcess.GameMode != (int)PlayerModeType.AI);
        if (iconObject.activeSelf)
        {
            // The icon texture name is the player ID followed by "p", for example "2p" for player
            // 2.
            UIProcess_Base.SetTexture(iconObject, string.Empty + player.ID + "p");
        }

        //設定
        this.Player = player;

        //重新整理
        Refresh();
    }

    #endregion

    #region GameObject

    public void Refresh()
    {
        // Reset first so that, with no current item, bounds and shop overlap use a size of 0.
        NowItemSize = 0;
        PlayerItem playItem = Player.GetItem(Player.NowItemID);
        if (playItem == null) return;
        // The scaled size is truncated to an int and used for position bounds and the shop button
        // overlap.
        NowItemSize = (int)(playItem.Size * PathData.ItemSizeRate);
        // 依道具大小套用
        this.transform.localScale = Vector3.one * playItem.Size * 2f;

        //設定邊界
        Player.NowPostion.SetBound(PathData.CatchBound, NowItemSize);


        //取出物品編號的數量
        Texture2D[] animTextures = GetAnimPics("Item" + playItem.ItemID.ToString("00"), "Net");
        //找不到動畫
        if (animTextures == null) return;
        //重設動畫編號
        AnimIndex = 0;
        // Restart at the first frame. If no textures were found, the method has already returned
        // and the old AnimPics stay in place.
        AnimDeltaTime = 0f;
        //設定動畫
        AnimPics = animTextures;
    }

    // 下個道具
    public void ChangeNextItem()
    {
        if (IsItemUsing) return;
        // Throttle item changes to one per 0.2 s, shared by both directions: a change at 5.0 s
        // blocks any other change until 5.2 s.
        if (Time.time < ChangeNextItemTime) return;
        ChangeNextItemTime = Time.time + ChangeNextItemTimeSpan;
        ServerProcess.ChangeNextItem(Player.ID);
    }
    // 上個道具
    public void ChangePreviousItem()
    {
        if (IsItemUsing) return;
        if (Time.time < ChangeNextItemTime) return;
        ChangeNextItemTime = Time.time + ChangeNextItemTimeSpan;
        ServerProcess.ChangePreviousItem(Player.ID);
    }

    /// <summary>
    /// Both ChangeNextItem and ChangePreviousItem read and write this time.
    /// </summary>
    private float ChangeNextItemTime = 0f;
    private const float ChangeNextItemTimeSpan = 0.2f;

    /// <summary>
    /// UseItem sets this and ShowItem clears it after 0.4 s; while it is set, item changes and new
    /// uses are ignored.
    /// </summary>
    public bool IsItemUsing = false;
    public bool IsItemUsed = false;
    public float UseItemTime = 0;

    //取得拿道具動畫畫面 網子/砲彈/炸彈 攔截
    public void UseItem()
    {
        if (IsItemUsing) return;

        PlayerItem oPlayerItem = Player.GetItem(Player.NowItemID);
        if (oPlayerItem == null) return;
        // An item with HP of zero or less cannot be used.
        if (Player.NowItemHP <= 0) return;
        // 有道具

        IsItemUsing = true;
        IsItemUsed = false;
        // ShowItem measures its timing windows from this start time.
        UseItemTime = Time.time;
        ServerProcess.UseItem(Player.ID);
        // Player 1 plays on the first sound channel; any other ID plays on the second.
        if (Player.ID == 1)
            SoundProcess.SoundPlay(SoundType.PlayerSound1, "Catch");
        else
            SoundProcess.SoundPlay(SoundType.PlayerSound2, "Catch");
    }

    /// <summary>
    /// 取得道具動畫畫面 相對/比例/位置/角度/特殊效果
    /// </summary>
    // 更新畫面相對/比例/位置/角度/特殊效果
    public void ShowItem()
    {
        Vector3 NewPos = UITool.GetWorldPostion(Player.NowPostion);
        //根據位置,更新 Monitor 或直接顯示動畫
        if (IsItemUsing)
        {
            // 拿道具中 比較慢
            NewPos.z = PositionMoveLayer;

            //使用道具前0.1秒
            float DiffTime = Time.time - UseItemTime;
            // Use timeline: under 0.1 s shows frame 1 on the move layer; from 0.1 to 0.4 s shows
            // frame 2 on the catch layer; after that the use ends. For example, 0.25 s gives frame
            // 2 at z 1.3.
            if (DiffTime < 0.1)
            {
                AnimIndex = 1;
            }
            else
            //使用道具0.4秒
            if (DiffTime < 0.4)
            {
                NewPos.z = PositionCatchLayer;
                AnimIndex = 2;
            }
            else
            {
                IsItemUsing = false;
                // Because IsItemUsing is cleared just above, this check runs only on the first
                // ShowItem call after the 0.4 s window.
                if (Player.NowItemID == (int)ItemType.PassiveBinding) // 星跡
                    StartCoroutine(ShowItemEffectThred());// 執行星跡的碰撞效果
            }
        }
        else
        {
            // 拿魚網
            NewPos.z = PositionMoveLayer;
            //取得玩家道具
            PlayerItem playItem = Player.GetItem(Player.NowItemID);
            //取得道具動畫
            AnimIndex = 0;
            // Frame 3 marks no item or an item with no HP; otherwise frame 0 is shown.
            if (playItem == null)
                AnimIndex = 3; // 無道具
            else if (Player.NowItemHP <= 0)
                AnimIndex = 3; // 無法拿起道具
        }

        //設定繪圖平滑移動
        float SmoothTime = 0.1f;// 越小越快
        // MoveNowPosition carries the damping velocity between calls, so it must stay a field.
        gameObject.transform.position = Vector3.SmoothDamp(gameObject.transform.position, NewPos, ref MoveNowPosition, SmoothTime);

        //設定繪圖
        if (AnimPics != null)
            renderer.material.mainTexture = AnimPics[AnimIndex];
    }

    /// <summary>
    /// 漁網移動外掛控制
    /// </summary>
    public void Run(string sCmd)
    {
        // 必需限定目目前使用的漁網
        if (GameProcess.UseKeyboard)
        {
            // 先控制另一個如果按得鍵ID變更 else 且屬於非目前控制者則返回
            if (Input.GetKey("1")) NowControlID = 1;
            // Keys 1 and 2 choose which player the mouse drives. The other player's instance
            // returns here and does not process sCmd either.
            if (Input.GetKey("2")) NowControlID = 2;
            if (Player.ID != NowControlID)
                return;

            // 鍵盤控制
            float miX = Input.mousePosition.x / Screen.width;
            // Screen y is flipped so the top of the screen maps to ViewBound.y. Mouse clicks below
            // replace any passed-in command.
            float miY = (Screen.height - Input.mousePosition.y) / Screen.height;
            Player.NowPostion.x = (int)(UITool.ViewBound.x + miX * UITool.ViewBound.width);
            Player.NowPostion.y = (int)(UITool.ViewBound.y + miY * UITool.ViewBound.height);

            //攔截
            if (Input.GetMouseButtonUp(0))
                sCmd = "Catch";
            //使用道具
            if (Input.GetMouseButtonUp(1))
                sCmd = "ItemRight";

            //設定玩家位置
            Player.NowPostion.SetBound(PathData.CatchBound, NowItemSize);
        }

        //命令移動
        string[] cmds = sCmd.Split(":"[0]);
        // Moves arrive as "Move:dx:dy". For example, "Move:1:-1" with MoveSpeed 3 shifts x by +3
        // and y by -3. Other commands are single words.
        sCmd = cmds[0];
        if (sCmd == "Move" && cmds.Length > 2)
        {
            // 移動
            GameProcess.IsMoveCommand = true;
            int iMoveX = 0;
            int iMoveY = 0;

            // A value that does not parse returns before moving and also skips the shop overlap
            // update at the end.
            if (!int.TryParse(cmds[1], out iMoveX)) return;
            if (!int.TryParse(cmds[2], out iMoveY)) return;

            Player.NowPostion.x += iMoveX * MoveSpeed;
            Player.NowPostion.y += iMoveY * MoveSpeed;

            //設定玩家位置
            Player.NowPostion.SetBound(PathData.CatchBound, NowItemSize);
        }
        else if (sCmd == "Catch")
        {
            UseItem();
        }
        else if (sCmd == "ItemRight")
        {
            // While the cursor overlaps the shop button, item commands open the shop instead of
            // changing the item.
            if (IsAtShopButton) UIProcess_Gaming.ShowShopMenu();
            else ChangeNextItem();
        }
        else if (sCmd == "ItemLeft")
        {
            if (IsAtShopButton) UIProcess_Gaming.ShowShopMenu();
            else ChangePreviousItem();
        }
        else if (sCmd == "Click")
        {
            if (IsAtShopButton) UIProcess_Gaming.ShowShopMenu();
            else if (Player.NowItemHP == 0) ChangeNextItem();
        }


        // 計算是否在商城按鈕上
        float fOverlapRate = PathPostion.OverlapRate(
            Player.NowPostion, NowItemSize,
            GameProcess.ShopButtonPos, GameProcess.ShopButtonSize);
        // This is set after the command has been handled, so each command acts on the flag left by
        // the previous Run call.
        IsAtShopButton = fOverlapRate > 0f;

    }

    public float ClickTime;

    public bool IsAtShopButton = false;



    //釋放星跡效果
    public IEnumerator ShowItemEffectThred()
    {
        //使用道具
        ServerProcess.ChangePreviousItem(Player.ID);
        // The previous-item change is sent to the server twice before the effect is shown.
        ServerProcess.ChangePreviousItem(Player.ID);
        //星跡連結物件
        GameObject EffectObject = null;
        if (EffectObject == null)
        {
            string PrefrabName = "Prefab/Item";
            // The prefab is instantiated from Resources on each call and placed under the player's
            // parent.
            EffectObject = (GameObject)Object.Instantiate(Resources.Load(PrefrabName));
            EffectObject.name = "PlayerEffect" + Player.ID;
            EffectObject.transform.parent = this.transform.parent;
        }

        //設定位置 疊圖層
        Vector3 NewPos = transform.position;
        NewPos.z = PositionCatchLayer;
        EffectObject.transform.position = NewPos;
        EffectObject.transform.localScale = transform.localScale * 1.5f;

        //載入星跡效果圖片
        Texture2D[] Pics = GetAnimPics("Item" + Player.NowItemID.ToString("00"), "Effect");
        // Without effect frames, the coroutine ends here.
        if (Pics == null) yield break;

        //第0張圖
        EffectObject.renderer.material.mainTexture = Pics[0];
        EffectObject.SetActive(true);

        //1秒後
        yield return new WaitForSeconds(1f);
        // Frame 0 shows for 1 s and each later frame for 0.5 s, then the object is destroyed;
        // three frames take 2 s in total.
        for (int i = 1; i < Pics.Length; i++)
        {
            EffectObject.renderer.material.mainTexture = Pics[i];
            yield return new WaitForSeconds(0.5f);
        }
        Destroy(EffectObject);
    }

    #endregion

    #region Help

    //道具的動畫
    static Hashtable FishAnims = new Hashtable();
    public static Texture2D[] GetAnimPics(string sName, string sAnim)
    {
        // The cache key combines name and animation, for example "Item03/Net".
        string KeyName = sName + "/" + sAnim;
        
        //動畫存在就返回
        if (FishAnims.Contains(KeyName))
            return (Texture2D[])FishAnims[KeyName];

        Texture2D[] oPicArray = null;
        ArrayList oPicList = new ArrayList();
        string Name = "Photos/Item/" + KeyName;

        // Frames load as consecutive suffixes 01 to 09 and stop at the first one missing, so at
        // most nine frames are kept.
        for (int i = 1; i < 10; i++)
        {
            Texture2D PIC = (Texture2D)Resources.Load(Name + i.ToString("00"));
            if (PIC == null)
                break;
            oPicList.Add(PIC);
        }
        // An empty result is not cached, so each later call for this key tries to load again.
        if (oPicList.Count == 0)
        {
            Debug.LogError("Anim not found! Name : " + Name);
            return null;
        }

        //轉型態
        oPicArray = new Texture2D[oPicList.Count];
        for (int i = 0; i < oPicList.Count; i++)
            oPicArray[i] = (Texture2D)oPicList[i];
        // The cache is static, so every PlayerProcess instance reuses the same arrays.
        FishAnims[KeyName] = oPicArray;
        return oPicArray;
    }
    #endregion
}
