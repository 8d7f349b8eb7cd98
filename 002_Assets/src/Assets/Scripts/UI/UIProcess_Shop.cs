/*
 * Runs the shop screen, which shows a paged list of three items with buy buttons, a recharge
 * prompt, an exit and a help shortcut, all driven by string commands passed to OnUpdate. Awake
 * builds a grid of ShopButton cells addressed by row and column. Show resets the cursor and loads
 * page 0, and MoveMenu walks the grid, turning pages when the cursor runs off either end of the
 * item row. Choosing an item hands it to a UIProcess_ShopSubMenu, which takes over OnUpdate while
 * it is shown. Prices and owned counts come from GameProcess shop and user data and are redrawn by
 * ShowItems and RefreshItemCount.
 */
using UnityEngine;
using System.Collections;
public class UIProcess_Shop : UIProcess_Base
{
    //选择按钮数组
    ShopButton[] Menus = new ShopButton[5];

    /// <summary>
    /// Names the slot whose highlight is cleared on the next update, with -1 meaning none. It is
    /// also set to -1 when a move lands on the same slot, so the current highlight is not switched
    /// off.
    /// </summary>
    int OldButtonIndex = -1;  //上一个选择按钮索引
    
    int MenuRow;  //菜单的行
    int MenuColumn;  //菜单的列
    /// <summary>
    /// Filled in Awake from the ShopButton grid (2 and 2 here) and used by MoveMenu as wrap-around
    /// targets.
    /// </summary>
    int MaxRow;  //菜单最大行数
    int MaxColumn;  //菜单最大列数
    
    GameObject PageLeftObject;  //往左翻页图标
    GameObject PageRightObject;  //往右翻页图标
    
    UIProcess_ShopSubMenu ShopSubMenu;  //购买子菜单
    
    /// <summary>
    /// Once true, OnUpdate ignores all input while RechargeThred leaves the game.
    /// </summary>
    bool IsRechargeExitGame;  //是否跳转充值页面
    
    //分页
    bool CanPageNext;  //是否可前往下一页
    bool CanPageBack;  //是否可返回上一页
    ItemData[] PageItems = new ItemData[3];  //当前页商品列表
    GameObject[] NameObjects = new GameObject[3];  //商品名称槽数组
    GameObject[] IconObjects = new GameObject[3];  //商品图标槽数组
    /// <summary>
    /// Stays -1 until Show calls ShowItems(0); RefreshItemCount reads it, so it must run after
    /// ShowItems.
    /// </summary>
    int PageIndex = -1;  //当前页索引
    int PageSize = 3;  //每页大小
    
    UINumber MoneyNumber;  //用户现金文字
    UINumber IntegrationNumber;  //用户积分文字
    UINumber[] ItemCountNumber = new UINumber[3];  //商品持有数
    UINumber[] ItemMoneyNumber = new UINumber[3];  //商品价格

    //初始化
    void Awake()
    {
        //初始化按钮
        Buttons = new UIButton[6];
        ButtonCount = Buttons.Length;
        //初始化选择按钮
        Menus[1] = new ShopButton(1, 0, transform.Find("buy1").gameObject, "buttons/buy_n", "buttons/buy_d");
        // Menus slot 0 stays null, so navigation only reaches the buy buttons in row 1 (columns 0
        // to 2) and exit in row 2. A slot's array index is the index that ButtonClick receives.
        Menus[2] = new ShopButton(1, 1, transform.Find("buy2").gameObject, "buttons/buy_n", "buttons/buy_d");
        Menus[3] = new ShopButton(1, 2, transform.Find("buy3").gameObject, "buttons/buy_n", "buttons/buy_d");
        Menus[4] = new ShopButton(2, 0, transform.Find("exit").gameObject, "buttons/exit_01", "buttons/exit_02");
        //找到个方向的最大值
        foreach (ShopButton menu in Menus)
        {
            if (menu == null) continue;
            if (MaxRow < menu.Row) MaxRow = menu.Row;
            if (MaxColumn < menu.Column) MaxColumn = menu.Column;
        }

        //商品列表文字初始化
        for (int i = 1; i <= PageSize; i++)
        {
            // Scene objects are numbered 1 to PageSize while the arrays are 0-based, hence i - 1.
            NameObjects[i - 1] = transform.Find("item_name" + i).gameObject;
            IconObjects[i - 1] = transform.Find("item/item" + i).gameObject;
            ItemCountNumber[i - 1] = new UINumber(transform.Find("itemcount" + i), "number", "font");
            ItemMoneyNumber[i - 1] = new UINumber(transform.Find("itemmoney" + i), "number", "money");
        }
        MoneyNumber = new UINumber(transform.Find("money"), "number", "money");
        IntegrationNumber = new UINumber(transform.Find("money2"), "number", "money");

        //后退和帮助设置为离开商店和规则说明按钮索引
        BackIndex = 4;
        // HelpIndex 9 matches no Menus slot. ButtonClick tests it before indexing Menus, so X
        // opens help without reading past the five-slot array.
        HelpIndex = 9;


        //翻页图标及购买子菜单 对象初始化
        PageLeftObject = transform.Find("arrow_l").gameObject;
        PageRightObject = transform.Find("arrow_r").gameObject;
        GameObject obj = transform.Find("Popout").gameObject;
        // The popup child gets its UIProcess_ShopSubMenu added at runtime and is registered as the
        // current sub menu.
        ShopSubMenu = obj.AddComponent<UIProcess_ShopSubMenu>();
        SetSubMenu(ShopSubMenu);

        OnStart(UIMenuType.Shop);
    }

    //显示现在商店页面
    public override void Show()
    {
        Debug.Log(name + " Show");
        base.Show();
        // The cursor restarts on the first buy button (row 1, column 0, slot 1) with no stale
        // highlight pending.
        OldButtonIndex = -1;
        ButtonIndex = 1;
        MenuRow = 1;
        MenuColumn = 0;
        IsRechargeExitGame = false;
        ShowItems(0);
        // RefreshItemCount runs after ShowItems(0) because it reads PageIndex. The money fields
        // show what GameProcess.User already holds, and OnUpdate redraws them when IsUserRefresh
        // is raised.
        ServerProcess.GetUserMoney();
        RefreshItemCount();
    }

    //更新
    public override int OnUpdate(string sCmd)
    {
        //如果在跳转充值页面，直接返回
        if (IsRechargeExitGame) return -1;

        //更新用户信息
        if (GameProcess.IsUserRefresh)
        {
            // The flag is cleared before redrawing, so one refresh request causes one redraw.
            GameProcess.IsUserRefresh = false;
            RefreshItemCount();
        }


        // A confirmed recharge prompt starts the exit coroutine only once, because
        // IsRechargeExitGame blocks later updates and IsOK is cleared.
        if (UIProcess_Message.IsOK)
        {
            if (UIProcess_Message.MessageType == UIMessageType.ExitGameToRecharge)
            {
                IsRechargeExitGame = true;
                StartCoroutine(RechargeThred());
                UIProcess_Message.IsOK = false;
            }
        }

        //如果子菜单显示中的话，把命令传递过去
        if (IsSubMenuShow) return SubMenu.OnUpdate(sCmd);

        //判断FIFO的菜单场景是否更新，没有则更新
        if (GameFifo.Devices[1].FifoNowScene != this.FifoScene) GlobalSetting.SetFifoScene(this.FifoScene);


        //选择按钮重绘
        if (OldButtonIndex >= 0) Menus[OldButtonIndex].SetSelected(false);
        // The tenths digit of the seconds since the last move sets the blink: on for 0 to 4 and
        // off for 5 to 9. For example, 1.37 s gives 13.7 % 10, so 3 (on), and 1.62 s gives 6
        // (off). The cursor therefore flashes once per second and starts lit after each move.
        if (Menus[ButtonIndex].IsShowCursor)
        {
            int l = (int)(((Time.realtimeSinceStartup - MoveTime) * 10) % 10);
            Menus[ButtonIndex].SetSelected(l < 5);
        }
        //命令判断
        if (sCmd == "Enter")
        {
            // Enter acts on the highlighted slot. Back and Menu both map to the exit slot, and X
            // maps to help.
            ButtonClick(ButtonIndex);
        }
        else if (sCmd == "Up")
        {
            MoveMenu(-1, 0);
        }
        else if (sCmd == "Down")
        {
            MoveMenu(1, 0);
        }
        else if (sCmd == "Left")
        {
            MoveMenu(0, -1);
        }
        else if (sCmd == "Right")
        {
            MoveMenu(0, 1);
        }
        else if (sCmd == "Back")
        {
            ButtonClick(BackIndex);
        }
        else if (sCmd == "Menu")
        {
            ButtonClick(BackIndex);
        }
        else if (sCmd == "X")
        {
            ButtonClick(HelpIndex);
        }
        // The shop itself returns -1; a shown sub menu's return value is passed through instead.
        return -1;
    }

    //按钮事件
    void ButtonClick(int Index)
    {
        // Indices 0, 4 and 9 are handled first, so only buy slots 1 to 3 reach the Menus[Index]
        // test.
        if (Index == 0)  //跳转充值
        {
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_ok");
            UIProcess_Message.Show(UIMessageType.ExitGameToRecharge, this);
        }
        else if (Index == 4)  //购买结束返回
        {
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_cancel");
            Hide();
        }
        else if (Index == 9)
        {
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_rules");
            // The Help menu from UIProcess.MenuProcess replaces the shop sub menu, so OnUpdate
            // forwards commands to it while it is shown.
            SetSubMenu(UIProcess.MenuProcess[(int)UIMenuType.Help]);
            SubMenu.Show();
        }
        else if (Menus[Index].Row == 1)  //商品列表内商品
        {
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_ok");
            // The button's column selects the item on the current page. Item is assigned before
            // Show because the sub menu reads it there.
            ItemData item = PageItems[Menus[Index].Column];  //获得所选商品
            ShopSubMenu.Item = item;
            SetSubMenu(ShopSubMenu);
            SubMenu.Show();
        }
    }

    //移动选择按钮
    public void MoveMenu(int row, int column)
    {
        // Resetting MoveTime restarts the blink phase, so the new selection appears lit at once.
        MoveTime = Time.realtimeSinceStartup;
        SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_move");
        Debug.Log("brefore MoveMenu Row=" + MenuRow + " Column=" + MenuColumn);
        int MenuIndex = 0;

        //商品列表移动操作
        if (MenuRow == 1 && row == 0)
        {
            // On the item row, horizontal moves stop at filled slots and turn the page at the
            // ends. With 7 items, Right on column 2 of page 0 gives 3, which is past PageSize, and
            // since 7 > 3 page 1 opens at column 0. On page 2 only column 0 holds an item, so
            // Right finds PageItems[1] null and plays the error sound.
            MenuIndex = MenuColumn + column;

            if (column > 0)
            {
                if (MenuIndex >= PageSize)
                {
                    if (CanPageNext)
                    {
                        ShowItems(PageIndex + 1);
                        MenuColumn = 0;
                    }
                    else SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_error");
                }
                else if (PageItems[MenuIndex] != null)
                {
                    MenuColumn = MenuIndex;
                }
                else SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_error");
            }
            else
            {
                if (MenuIndex < 0)
                {
                    if (CanPageBack)
                    {
                        ShowItems(PageIndex - 1);
                        // Stepping back lands on the last column. The previous page is full
                        // because a later page opens only when the count exceeds all earlier
                        // pages.
                        MenuColumn = PageSize - 1;
                    }
                    else SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_error");
                }
                else if (PageItems[MenuIndex] != null)
                {
                    MenuColumn = MenuIndex;
                }
                else SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_error");
            }
        }
        //非商品列表移动操作
        else
        {
            // Other rows change one coordinate. A row change resets the column to 0, so Up from
            // exit lands on the first item.
            if (row == 0) MenuColumn = MenuColumn + column;
            else
            {
                MenuRow = MenuRow + row;
                MenuColumn = 0;
            }
        }

        Debug.Log("MoveMenu Row=" + MenuRow + " Column=" + MenuColumn);
        // When no slot sits at the new position, the move wraps. Right returns to column 0, and
        // Left scans down from MaxColumn to the rightmost existing slot. Down wraps to row 1,
        // because row 0 has no slot, and Up wraps to MaxRow. For example, Down on exit gives row
        // 3, which is empty, so the cursor goes to buy1.
        MenuIndex = GetButtonIndex(MenuRow, MenuColumn);

        if (MenuIndex < 0)
        {
            if (column > 0) MenuColumn = 0;
            else
            {
                if (column < 0)
                {
                    MenuColumn = MaxColumn;
                    while (MenuColumn >= 0)
                    {
                        if (GetButtonIndex(MenuRow, MenuColumn) >= 0) break;
                        MenuColumn--;
                    }
                }
                else
                {
                    if (row > 0) MenuRow = 1;
                    else
                    {
                        if (row < 0) MenuRow = MaxRow;
                    }
                }
            }
        }
        MenuIndex = GetButtonIndex(MenuRow, MenuColumn);

        // If the position still has no slot, the selection is left unchanged.
        if (MenuIndex < 0) return;
        if (OldButtonIndex >= 0 && Menus[OldButtonIndex] != null) Menus[OldButtonIndex].SetSelected(false);
        OldButtonIndex = ButtonIndex;
        ButtonIndex = MenuIndex;
        // Moving onto the same slot clears OldButtonIndex, so the next OnUpdate does not switch
        // the new highlight off.
        if (OldButtonIndex == ButtonIndex) OldButtonIndex = -1;
        if (Menus[ButtonIndex] != null) Menus[ButtonIndex].SetSelected(true);
    }

    //获得指定行列的索引
    int GetButtonIndex(int row, int col)
    {
        // Scans the five slots in a line and skips empty ones; the first match wins, and an empty
        // cell returns -1.
        for (int i = 0; i < Menus.Length; i++)
        {
            if (Menus[i] == null) continue;
            if (Menus[i].Row == row && Menus[i].Column == col) return i;
        }
        return -1;
    }

    //显示指定页面信息
    void ShowItems(int pageid)
    {
        PageIndex = pageid;

        // Paging forward is allowed when the list has items beyond this page. With 7 items, page 0
        // gives 7 > 3 and page 1 gives 7 > 6, while page 2 gives 7 > 9, which is false.
        CanPageNext = GameProcess.ShopItemList.Count > ((PageIndex + 1) * PageSize);
        CanPageBack = PageIndex > 0;
        PageLeftObject.renderer.enabled = CanPageBack;
        PageRightObject.renderer.enabled = CanPageNext;

        for (int i = 0; i < PageSize; i++)
        {
            // Each slot is blanked first. Slots past the end of the list stay hidden, with empty
            // number text and a null PageItems entry that MoveMenu refuses to enter.
            PageItems[i] = null;
            NameObjects[i].renderer.enabled = false;
            IconObjects[i].renderer.enabled = false;

            if (PageIndex * PageSize + i >= GameProcess.ShopItemList.Count)
            {
                ItemMoneyNumber[i].SetNumber(string.Empty);
                ItemCountNumber[i].SetNumber(string.Empty);
            }
            else
            {
                ItemData item = (ItemData)GameProcess.ShopItemList[PageIndex * PageSize + i];
                PageItems[i] = item;

                // An item with a cash price shows it after an A prefix; otherwise its integration
                // price is shown after a B prefix.
                if (item.Money > 0) ItemMoneyNumber[i].SetNumber("A" + item.Money.ToString());
                else ItemMoneyNumber[i].SetNumber("B" + item.Integration.ToString());
                // The owned count is looked up by ShopID, while textures use ItemID padded to two
                // digits. For example, ItemID 7 loads item/name_07 and item/icon_07.
                ItemCountNumber[i].SetNumber(GetUserItemCount(item.ShopID).ToString() + "#");

                NameObjects[i].renderer.enabled = true;
                NameObjects[i].renderer.material.mainTexture = GetPicture("item/name_" + item.ItemID.ToString("00"));
                IconObjects[i].renderer.enabled = true;
                IconObjects[i].renderer.material.mainTexture = GetPicture("item/icon_" + item.ItemID.ToString("00"));
            }
        }
    }
    
    //刷新用户金钱和商品持有数
    void RefreshItemCount()
    {
        MoneyNumber.SetNumber(GameProcess.User.Money.ToString());
        IntegrationNumber.SetNumber(GameProcess.User.Integration.ToString());
        
        // Only filled slots are rewritten; empty ones keep the blank text set by ShowItems.
        for (int i = 0; i < PageSize; i++)
        {
            if (PageIndex * PageSize + i >= GameProcess.ShopItemList.Count) continue;
            ItemData item = (ItemData)GameProcess.ShopItemList[PageIndex * PageSize + i];
            ItemCountNumber[i].SetNumber(GetUserItemCount(item.ShopID).ToString() + "#");
        }
    }
    
    //获得用户持有商品数
    int GetUserItemCount(int ItemID)
    {
        // Returns the count of the last entry whose ItemID equals the given id, or 0 when none
        // matches. It reads PlayerDatas[1].Items when GameProcess.IsEnabled and
        // GameProcess.User.Items otherwise.
        int ret = 0;
        if (GameProcess.IsEnabled)
        {
            for (int i = 0; i < GameProcess.PlayerDatas[1].Items.Length; i++)
            {
                PlayerItem item = GameProcess.PlayerDatas[1].Items[i];
                if (item.ItemID == ItemID) ret = item.Count;
            }
        }
        else
        {
            for (int i = 0; i < GameProcess.User.Items.Length; i++)
            {
                ItemData item = GameProcess.User.Items[i];
                if (item.ItemID == ItemID) ret = item.ItemCount;
            }
        }
        return ret;
    }
    
    //跳转充值页面线程
    IEnumerator RechargeThred()
    {
        // If a game is in progress, it is first switched to Break and one second passes before the
        // Recharge message is sent and the game exits. Otherwise both happen immediately.
        if (GameProcess.Instance() != null && GameProcess.IsEnabled && GameProcess.NowGameStep == GameStep.Gaming)
        {
            GameProcess.Instance().SetGameStep(GameStep.Break);
            yield return new WaitForSeconds(1);
        }
        GameFifo.SendMsg("Recharge");
        GlobalSetting.ExitGame();
    }
}
