/*
 * A static table of the five net types, holding both the definition that ItemData.SetDefine copies
 * and the shop terms. GetShopItemStructData writes the shop terms of every entry as ';'-separated
 * records of six '|'-separated numbers: ItemID, ShopID, ShopCount, ShopMax, Money and Integration.
 * GetShopItemList parses that text back into new ItemData objects.
 */
using System;
using System.Collections;

public class ItemDataSet
{
	// 魚網定義與商店項目 (商店項目加到使用者的 ShopID 道具上)
	static ItemData[] Items = {
		new ItemData () { ItemID = 1, Size = 20, MinCatchRate = 10, MaxCatchRate = 30, ConsumeHPMix = 3, ConsumeHPMax = 6, MaxHP = 100, MaxCount = 99,
			ShopID = 1, ShopCount = 5, ShopMax = 10, Integration = 100 },
		new ItemData () { ItemID = 2, Size = 25, MinCatchRate = 15, MaxCatchRate = 35, ConsumeHPMix = 4, ConsumeHPMax = 8, MaxHP = 120, MaxCount = 99,
			ShopID = 2, ShopCount = 5, ShopMax = 10, Integration = 200 },
		new ItemData () { ItemID = 3, Size = 30, MinCatchRate = 20, MaxCatchRate = 40, ConsumeHPMix = 5, ConsumeHPMax = 10, MaxHP = 150, MaxCount = 99,
			ShopID = 3, ShopCount = 1, ShopMax = 10, Money = 10 },
		new ItemData () { ItemID = 4, Size = 35, MinCatchRate = 25, MaxCatchRate = 45, ConsumeHPMix = 6, ConsumeHPMax = 12, MaxHP = 180, MaxCount = 99,
			ShopID = 4, ShopCount = 1, ShopMax = 10, Money = 20 },
		new ItemData () { ItemID = 5, Size = 40, MaxHP = 100, MaxCount = 9,
			ShopID = 5, ShopCount = 1, ShopMax = 3, Money = 50 },
	};
	
	static char Token = ';';
	static char Token2 = '|';
	
	/// <summary>
	/// Linear search by ItemID; returns null for an ID not in the table.
	/// </summary>
	public static ItemData GetItem (int ItemID)
	{
		for (int i = 0; i < Items.Length; i++)
			if (Items [i].ItemID == ItemID)
				return Items [i];
		return null;
	}
	
	public static string GetShopItemStructData ()
	{
		ArrayList arr = new ArrayList ();
		for (int i = 0; i < Items.Length; i++) {
			ItemData item = Items [i];
			// An unset Money or Integration is written as 0, so the first entry gives
			// "1|1|5|10|0|100".
			arr.Add (string.Empty + item.ItemID + Token2 + item.ShopID + Token2 + item.ShopCount + Token2 + item.ShopMax + Token2 + item.Money + Token2 + item.Integration);
		}
		string[] datas = (string[])arr.ToArray (typeof(string));
		return string.Join (Token.ToString (), datas);
	}
	
	public static ArrayList GetShopItemList (string Data)
	{
		ArrayList list = new ArrayList ();
		string[] datas = Data.Split (Token);
		for (int i = 0; i < datas.Length; i++) {
			string[] arr = datas [i].Split (Token2);
			// Records with fewer than six fields are skipped, including the single empty record
			// that an empty string yields, so empty input gives an empty list.
			if (arr.Length < 6)
				continue;
			// The default constructor does not run SetDefine, so net definition fields such as
			// Size and MaxHP stay 0 on these objects.
			ItemData item = new ItemData ();
			int.TryParse (arr [0], out item.ItemID);
			int.TryParse (arr [1], out item.ShopID);
			int.TryParse (arr [2], out item.ShopCount);
			int.TryParse (arr [3], out item.ShopMax);
			int.TryParse (arr [4], out item.Money);
			int.TryParse (arr [5], out item.Integration);
			list.Add (item);
		}
		return list;
	}
}
