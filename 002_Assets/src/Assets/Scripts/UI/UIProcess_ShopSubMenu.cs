/*
 * Runs the purchase popup for one shop item, with a confirm and cancel row above a minus and plus
 * row that set how many to buy. The parent shop assigns Item, calls Show and then forwards its
 * commands to OnUpdate. Enter on confirm sends a BuyItem request with the chosen count and hides
 * the popup. Every change to the count goes through SetItemCount, which clamps it to the shop
 * limit, the owned maximum and the user's money and integration.
 */
using UnityEngine;

public class UIProcess_ShopSubMenu : UIProcess_Base
{
    //选择按钮数组
    ShopButton[] Menus = new ShopButton[5];

    int OldButtonIndex = -1;  //上一个选择按钮索引
    int MenuRow;  //菜单的行
    int MenuColumn;  //菜单的列
    int MaxRow;  //菜单最大行数
    int MaxColumn;  //菜单最大列数
    
    public bool IsOK;  //是否确认按钮被选择
    public ItemData Item;  //被选择的商品
    GameObject ItemNameObject;  //商品名称纹理
    UINumber MoneyNumber;  //价格文字
    UINumber CountNumber;  //选择商品计数文字
    int ItemCount;  //商品计数


    //初始化
    void Awake()
    {
        // Row 0 holds yes (column 0) and cancel (column 1), and row 1 holds minus and plus. Slot 4
        // stays null, so MaxRow and MaxColumn both end at 1.
        Menus[0] = new ShopButton(0, 0, transform.Find("yes").gameObject, "buttons/yes_n", "buttons/yes_d");
        Menus[1] = new ShopButton(0, 1, transform.Find("cancel").gameObject, "buttons/cancel_n", "buttons/cancel_d");
        Menus[2] = new ShopButton(1, 0, transform.Find("miuse").gameObject, "buttons/minus_n", "buttons/minus_d");
        Menus[3] = new ShopButton(1, 1, transform.Find("add").gameObject, "buttons/pluse_n", "buttons/pluse_d");
        //找到个方向的最大值
        foreach (ShopButton menu in Menus)
        {
            if (menu == null) continue;
            if (MaxRow < menu.Row) MaxRow = menu.Row;
            if (MaxColumn < menu.Column) MaxColumn = menu.Column;
        }

        Buttons = new UIButton[3];
        Buttons[0] = new UIButton(0, transform.Find("yes").gameObject, "buttons/yes_n", "buttons/yes_d");
        Buttons[1] = new UIButton(1, transform.Find("cancel").gameObject, "buttons/cancel_n", "buttons/cancel_d");
        ButtonCount = Buttons.Length;

        ItemNameObject = transform.Find("item_name").gameObject;
        MoneyNumber = new UINumber(transform.Find("money"), "number", "money");
        CountNumber = new UINumber(transform.Find("money2"), "number", "font");

        // Back and Menu map to slot 1, which is cancel.
        BackIndex = 1;
        // The popup starts hidden until the shop calls Show.
        Hide();
    }

    //显示购买菜单
    public override void Show()
    {
        base.Show();
        // Item must be assigned before Show, because its ItemID selects the name texture.
        ItemNameObject.renderer.material.mainTexture = GetPicture("item/name_" + Item.ItemID.ToString("00"));
        IsOK = false;
        // The count restarts at 1 and is clamped at once, and the cursor coordinates return to row
        // 0, column 0.
        SetItemCount(1);
        MenuRow = 0;
        MenuColumn = 0;
    }

    //开始更新
    public override int OnUpdate(string sCmd)
    {
        if (OldButtonIndex >= 0) Menus[OldButtonIndex].SetSelected(false);
        if (Menus[ButtonIndex].IsShowCursor)
        {
            // Uses the same blink as the shop list, on for half a second and off for half a
            // second, timed from the last move.
            int l = (int)(((Time.realtimeSinceStartup - MoveTime) * 10) % 10);
            Menus[ButtonIndex].SetSelected(l < 5);
        }

        if (sCmd == "Enter")
        {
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


        return -1;
    }

    //按钮按下时
    void ButtonClick(int Index)
    {
        // Confirm sends the clamped ItemCount and closes immediately. Minus and plus only adjust
        // the count, which SetItemCount keeps within its limits.
        if (Index == 0)
        {
            ServerProcess.BuyItem(GameProcess.User.ID, Item.ItemID, ItemCount);
            Hide();
        }
        else if (Index == 1) Hide();
        else if (Index == 2) SetItemCount(ItemCount - 1);
        else if (Index == 3) SetItemCount(ItemCount + 1);
    }

    //移动选择按钮
    public void MoveMenu(int row, int column)
    {
        MoveTime = Time.realtimeSinceStartup;
        SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_move");
        int MenuIndex = 0;

        if (MenuRow == 1 && row == 0)
        {
            // On the minus/plus row, Left and Right change the count directly and move the
            // highlight onto minus or plus.
            SetItemCount(ItemCount + column);
            if (column > 0) MenuColumn = 1;
            else
            {
                if (column < 0) MenuColumn = 0;
            }
        }
        else
        {
            if (row == 0) MenuColumn = MenuColumn + column;
            else
            {
                MenuRow = MenuRow + row;
                MenuColumn = 0;
            }
        }

        // Wrapping works as in the shop menu, except that Down from row 1 returns to row 0. For
        // example, Right on cancel gives column 2, which is empty, so the cursor goes to confirm.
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
                    if (row > 0) MenuRow = 0;
                    else
                    {
                        if (row < 0) MenuRow = MaxRow;
                    }
                }
            }
        }
        MenuIndex = GetButtonIndex(MenuRow, MenuColumn);

        if (MenuIndex < 0) return;
        if (OldButtonIndex >= 0 && Menus[OldButtonIndex] != null) Menus[OldButtonIndex].SetSelected(false);
        OldButtonIndex = ButtonIndex;
        ButtonIndex = MenuIndex;
        // Moving onto the same slot clears OldButtonIndex, so the next update keeps the highlight.
        if (OldButtonIndex == ButtonIndex) OldButtonIndex = -1;
        if (Menus[ButtonIndex] != null) Menus[ButtonIndex].SetSelected(true);
    }

    //获得指定行列选择按钮索引
    int GetButtonIndex(int row, int col)
    {
        for (int i = 0; i < Menus.Length; i++)
        {
            if (Menus[i] == null) continue;
            if (Menus[i].Row == row && Menus[i].Column == col) return i;
        }
        return -1;
    }
    
    //设置商品计数
    void SetItemCount(int count)
    {
        ItemData Data = GameProcess.User.GetItem(Item.ShopID);
        
        // The count is capped at ShopMax, then lowered until owned plus count times ShopCount fits
        // MaxCount, then until the cash and integration totals are affordable. Example with
        // ShopMax 5, ShopCount 2, owned 3, MaxCount 10, price 100, no integration price and money
        // 250: a request of 9 becomes 5, then 3 (3 + 6 = 9), then 2 (200 ≤ 250), shown as A200 and
        // 2#.
        if (count > Item.ShopMax) count = Item.ShopMax;
        for (; Data.ItemCount + (count * Item.ShopCount) > Data.MaxCount; count--) ;
        for (; count * Item.Money > GameProcess.User.Money; count--) ;
        for (; count * Item.Integration > GameProcess.User.Integration; count--) ;
        // The floor applies after the limits, so the count is 1 even when none can be afforded or
        // held.
        if (count < 1) count = 1;

        ItemCount = count;
        if (Item.Money > 0) MoneyNumber.SetNumber("A" + (Item.Money * ItemCount).ToString());
        else MoneyNumber.SetNumber("B" + (Item.Integration * ItemCount).ToString());
        CountNumber.SetNumber(ItemCount + "#");
    }
}
