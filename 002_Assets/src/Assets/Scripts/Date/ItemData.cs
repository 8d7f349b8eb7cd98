/*
 * Represents a user's net item. Its row fields (ID, ItemID, Count, HP1, HP2) are stored as five
 * '|'-separated numbers. Copy, SetDBData and the five-argument constructor copy the net definition
 * (size, catch rates, HP use, limits) from the ItemDataSet entry with the same ItemID. The shop
 * fields are filled only on entries of ItemDataSet's own table and on ItemDataSet.GetShopItemList
 * results.
 */
using System;
using System.Collections;

public class ItemData
{
	public int ID;
	public int ItemID;
	public int Count;
	public int HP1;
	public int HP2;
	
	// 魚網定義
	public int Size;
	public int MinCatchRate;
	public int MaxCatchRate;
	public int ConsumeHPMix;
	public int ConsumeHPMax;
	public int MaxHP;
	public int MaxCount;
	
	// 商店項目
	public int ShopID;
	public int ShopCount;
	public int ShopMax;
	public int Money;
	public int Integration;
	
	static char Token = '|';
	
	public int ItemCount {
		get { return Count; }
		set { Count = value; }
	}
	
	public ItemData ()
	{
	}
	
	public ItemData (ItemData source)
	{
		Copy (source);
	}
	
	public ItemData (int id, int itemID, int count, int hp1, int hp2)
	{
		ID = id;
		ItemID = itemID;
		Count = count;
		HP1 = hp1;
		HP2 = hp2;
		SetDefine ();
	}
	
	/// <summary>
	/// Copies only the row fields and derives the definition again from ItemID; shop fields are not
	/// copied.
	/// </summary>
	public void Copy (ItemData source)
	{
		ID = source.ID;
		ItemID = source.ItemID;
		Count = source.Count;
		HP1 = source.HP1;
		HP2 = source.HP2;
		SetDefine ();
	}
	
	// 帶入該魚網的定義
	void SetDefine ()
	{
		ItemData define = ItemDataSet.GetItem (ItemID);
		// An unknown ItemID leaves the definition fields unchanged, which is 0 on a new object.
		if (define == null)
			return;
		Size = define.Size;
		MinCatchRate = define.MinCatchRate;
		MaxCatchRate = define.MaxCatchRate;
		ConsumeHPMix = define.ConsumeHPMix;
		ConsumeHPMax = define.ConsumeHPMax;
		MaxHP = define.MaxHP;
		MaxCount = define.MaxCount;
	}
	
	public string GetDBStructData ()
	{
		// Example: ID 3, ItemID 2, Count 5 and HP 100 and 80 give "3|2|5|100|80".
		return string.Empty + ID + Token + ItemID + Token + Count + Token + HP1 + Token + HP2;
	}
	
	public void SetDBData (string Data)
	{
		string[] arr = Data.Split (Token);
		// With fewer than five fields nothing changes; numbers that fail to parse become 0.
		if (arr.Length < 5)
			return;
		int.TryParse (arr [0], out ID);
		int.TryParse (arr [1], out ItemID);
		int.TryParse (arr [2], out Count);
		int.TryParse (arr [3], out HP1);
		int.TryParse (arr [4], out HP2);
		SetDefine ();
	}
}
