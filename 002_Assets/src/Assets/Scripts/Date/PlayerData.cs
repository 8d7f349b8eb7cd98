/*
 * Tracks one player's score, position, held item and item stock, and serialises them as
 * ','-separated strings. The full form (GetStructData/SetData) nests each PlayerItem as a
 * '|'-separated group. The status form (GetStatusStructData/SetStatusData) sends only each item's
 * count and updates an Items array that must already exist. Switching items moves HP between
 * NowItemHP and the owning UserData's ItemData slots HP1/HP2 and its Count. RankingDataSet keeps a
 * static top list and per-level counts, rebuilding the cached strings RankingStructData and
 * LevelStructData after each change.
 */
using UnityEngine;
using System;
using System.Collections;

public class PlayerData
{
	public UserData User;
	
	public int ID;

	public int Score;
	public int NowScore;

	public PathPostion NowPostion;
	public int	NowItemID;
	public int NowItemHP;
	
	public PlayerItem[] Items;
	
	public PlayerData ()
	{
	}
	
	/// <summary>
	/// PlayerItems are copied in the order of User.Items, which the status methods rely on.
	/// ChangeNextItem then selects the first item that has stock.
	/// </summary>
	public PlayerData (int id, UserData user)
	{
		this.ID = id;
		User = user;
		
		this.Items = new PlayerItem[User.Items.Length];
		for (int i = 0; i < Items.Length; i++) {
			Items [i] = new PlayerItem (User.Items [i]);	
		}
		this.ChangeNextItem ();
	}
	
	static char Token = ',';

	public string GetStructData ()
	{
		ArrayList arr = new ArrayList ();
		arr.Add (this.ID.ToString ());
		arr.Add (this.Score.ToString ());
		arr.Add (this.NowPostion.x.ToString ());
		arr.Add (this.NowPostion.y.ToString ());
		arr.Add (this.NowItemID.ToString ());
		arr.Add (this.NowItemHP.ToString ());
		
		// With null Items, the count and items are omitted, and SetData then builds an empty
		// array.
		if (Items != null) {
			arr.Add (Items.Length.ToString ());
			for (int i = 0; i < Items.Length; i++)
				arr.Add (Items [i].GetStructData ());
		}
		
		string[] datas = (string[])arr.ToArray (typeof(string));
		return string.Join (Token.ToString (), datas);
	}

	/// <summary>
	/// Field order is ID, Score, x, y, NowItemID, NowItemHP, item count, then one '|' group per
	/// item. Fewer than six fields leaves everything unchanged.
	/// </summary>
	public void SetData (string Data)
	{
		string[] arr = Data.Split (Token);
		if (arr.Length < 6)
			return;
		int at = -1;
		
		at++;
		int.TryParse (arr [at], out ID);
		at++;
		int.TryParse (arr [at], out Score);
		at++;
		int.TryParse (arr [at], out NowPostion.x);
		at++;
		int.TryParse (arr [at], out NowPostion.y);
		at++;
		int.TryParse (arr [at], out NowItemID);
		at++;
		int.TryParse (arr [at], out NowItemHP);
		
		int Count = 0;
		at++;
		if (arr.Length > at)
			int.TryParse (arr [at], out Count);
		// Clamps the declared item count to the fields that follow. For example, 8 fields with a
		// count of 3 keeps only 1 item.
		if (Count > arr.Length - at - 1)
			Count = arr.Length - at - 1;
		if (Count < 0)
			Count = 0;
		Items = new PlayerItem[Count];
		for (int i = 0; i < Items.Length; i++) {
			at++;
			Items [i] = new PlayerItem ();
			if (arr.Length <= at)
				break;
			Items [i].SetData (arr [at]);	
		}
	}

	/// <summary>
	/// Each PlayerItem.Count is first refreshed from the User item at the same index, so Items and
	/// User.Items must line up.
	/// </summary>
	public string GetStatusStructData ()
	{
		ArrayList arr = new ArrayList ();
		arr.Add (this.ID.ToString ());
		arr.Add (this.Score.ToString ());
		arr.Add (this.NowPostion.x.ToString ());
		arr.Add (this.NowPostion.y.ToString ());
		arr.Add (this.NowItemID.ToString ());
		arr.Add (this.NowItemHP.ToString ());
		arr.Add (Items.Length.ToString ());
		
		for (int i = 0; i < Items.Length; i++) {
			Items [i].Count = this.User.Items[i].ItemCount;
			arr.Add (Items [i].GetStatusStructData ());
		}
		
		string[] datas = (string[])arr.ToArray (typeof(string));
		return string.Join (Token.ToString (), datas);
	}
	
	/// <summary>
	/// The count field is skipped over rather than used. Entries are applied by position to the
	/// existing Items, and extra or missing entries are ignored.
	/// </summary>
	public void SetStatusData (string Data)
	{
		string[] arr = Data.Split (Token);
		if (arr.Length < 5)
			return;
		int at = -1;
		
		at++;
		int.TryParse (arr [at], out ID);
		at++;
		int.TryParse (arr [at], out Score);
		at++;
		int.TryParse (arr [at], out NowPostion.x);
		at++;
		int.TryParse (arr [at], out NowPostion.y);
		at++;
		int.TryParse (arr [at], out NowItemID);
		at++;
		int.TryParse (arr [at], out NowItemHP);
		
		int Count = 0;
		at++;
		int.TryParse (arr [at], out Count);
		for (int i = 0; i < Items.Length; i++) {
			at++;
			if (arr.Length <= at)
				break;
			Items [i].SetStatusData (arr [at]);
		}
	}
	
	/// <summary>
	/// Only the first field is read, so this works on both the full and the status strings.
	/// </summary>
	public static int GetPlayerID (string Data)
	{
		string[] arr = Data.Split (Token);
		int id = 0;
		int.TryParse (arr [0], out id);
		return id;
	}

	public PlayerItem GetItem (int ItemID)
	{
		if (this.Items == null)
			return null;
		for (int i = 0; i < Items.Length; i++)
			if (Items [i].ID == ItemID)
				return this.Items [i];
		return null;
	}

	/// <summary>
	/// Item IDs are treated as 1..Items.Length and wrap around. If the current item still has HP,
	/// or is absent, the search starts at the next ID. If the current item's HP is spent, the
	/// search retries the same ID so it can reload from stock. For example, with 3 items and
	/// NowItemID 3 holding HP, the search moves to 4 and wraps to 1.
	/// </summary>
	public bool ChangeNextItem ()
	{
		int next = this.NowItemID;
		PlayerItem item = this.GetItem (this.NowItemID);
		
		if (item == null)
			next++;
		else if (this.NowItemHP > 0)
			next++;
		
		for (int i = 0; i < this.Items.Length; i++) {
			if (next > this.Items.Length)
				next = 1;
			item = this.GetItem (next);
			if (item.Count > 0)
				break;
			next++;
		}
		return this.ChangeItem (next);
	}

	/// <summary>
	/// Mirror of ChangeNextItem that searches downward, wrapping below 1 to Items.Length.
	/// </summary>
	public bool ChangePreviousItem ()
	{
		int prev = this.NowItemID;
		PlayerItem item = this.GetItem (this.NowItemID);
		if (item == null)
			prev--;
		else if (this.NowItemHP > 0)
			prev--;
		
		for (int i = 0; i < this.Items.Length; i++) {
			if (prev > this.Items.Length)
				prev = 1;
			if (prev < 1)
				prev = this.Items.Length;
			item = this.GetItem (prev);
			if (item.Count > 0)
				break;
			prev--;
		}
		return this.ChangeItem (prev);
	}

	/// <summary>
	/// An unknown ID, or one with no stock and no parked HP, is refused. The held item's HP is
	/// parked in the first empty slot (HP1, then HP2, where 0 means empty). The new item's HP is
	/// taken from HP1, then HP2, clearing that slot. Otherwise one unit of Count is spent and the
	/// item starts at MaxHP.
	/// </summary>
	public bool ChangeItem (int id)
	{
		ItemData idata = this.User.GetItem (id);
		if (idata == null)
			return false;
		if (idata.Count <= 0 && idata.HP1 <= 0 && idata.HP2 <= 0)
			return false;
		
		ItemData now = this.User.GetItem (this.NowItemID);
		if (now != null) {
			if (now.HP1 == 0)
				now.HP1 = this.NowItemHP;
			else if (now.HP2 == 0)
				now.HP2 = this.NowItemHP;
		}
		
		this.NowItemID = id;
		if (idata.HP1 > 0) {
			this.NowItemHP = idata.HP1;
			idata.HP1 = 0;
		}else if (idata.HP2 > 0) {
			this.NowItemHP = idata.HP2;
			idata.HP2 = 0;
		}else if (idata.Count > 0) {
			idata.Count -= 1;
			this.NowItemHP = idata.MaxHP;
		}
		
		return true;
	}
	
	/// <summary>
	/// Parks the held HP in the same way as ChangeItem without changing NowItemID. The held HP is
	/// kept only if a slot is free.
	/// </summary>
	public bool BackItem ()
	{
		ItemData idata = this.User.GetItem (this.NowItemID);
		if (idata != null) {
			if (idata.HP1 == 0)
				idata.HP1 = this.NowItemHP;
			else if (idata.HP2 == 0)
				idata.HP2 = this.NowItemHP;
		}
		return true;
	}

}

public class PlayerItem
{
	public int ID;
	public int ItemID;
	public int Size;
	public int Count;
	
	public PlayerItem ()
	{
	}
	
	public PlayerItem (ItemData item)
	{
		ID = item.ID;
		ItemID = item.ItemID;
		Size = item.Size;
		Count = item.ItemCount;
	}

	static char Token = '|';
	
	public string GetStructData ()
	{
		ArrayList arr = new ArrayList ();
		arr.Add (this.ID.ToString ());
		arr.Add (this.ItemID.ToString ());
		arr.Add (this.Size.ToString ());
		arr.Add (this.Count.ToString ());
		
		string[] datas = (string[])arr.ToArray (typeof(string));
		return string.Join (Token.ToString (), datas);
	}

	public void SetData (string Data)
	{
		string[] arr = Data.Split (Token);
		
		int at = -1;
		
		at++;
		int.TryParse (arr [at], out ID);
		at++;
		int.TryParse (arr [at], out ItemID);
		at++;
		int.TryParse (arr [at], out Size);
		at++;
		int.TryParse (arr [at], out Count);
	}

	public string GetStatusStructData ()
	{
		return Count.ToString ();
	}
	
	public void SetStatusData (string Data)
	{
		int.TryParse (Data,out Count);
	}
	
	public void Destroy ()
	{
	}
}
	
public class RankingData
{
	public int Rank;
	public int UID;
	public string Name;
	public int Score;
	
	public RankingData (int rank, int uid, string name, int score)
	{
		Rank = rank;
		UID = uid;
		Name = name;
		Score = score;
	}
	
	/// <summary>
	/// Fields are reset first, so input with fewer than four fields yields rank 0, UID 0 and an
	/// empty Name.
	/// </summary>
	public RankingData (string Data)
	{
		Rank = 0;
		this.UID = 0;
		this.Name = string.Empty;
		this.Score = 0;
		string[] arr = Data.Split (Token);
		if (arr.Length < 4)
			return;
		int.TryParse (arr [0], out this.Rank);
		int.TryParse (arr [1], out this.UID);
		Name = arr [2];
		int.TryParse (arr [3], out this.Score);
	}

	static char Token = ',';
	
	public string GetStructData ()
	{
		ArrayList arr = new ArrayList ();
		arr.Add (this.Rank.ToString ());
		arr.Add (this.UID.ToString ());
		arr.Add (this.Name);
		arr.Add (this.Score.ToString ());
		string[] datas = (string[])arr.ToArray (typeof(string));
		return string.Join (Token.ToString (), datas);
	}
}

public class RankingDataSet
{
	public static int ActiveID = 0;
	public static int NPCIDBase = 100000000;
	static int MaxCount = 10;
	static int RefreshTime = 10;
	
	static int[] ScoreLevels = {
		0,
		500000,
		1000000,
		1500000,
		2000000,
		2500000};
	
	static int[] LevelCounts = new int[6];
	
	static char Token = ';';

	static ArrayList RankingDatas = new ArrayList ();
	static int MinScore = 0;
	public static int MaxScore = 0;
	
	public static string RankingStructData = string.Empty;

	public static string LevelStructData = string.Empty;
	
	public static object LockObject = new object ();
	public static System.Collections.Generic.List<UserData> NPCList = new System.Collections.Generic.List<UserData> ();
	
	static DateTime CheckTime = DateTime.MinValue;
	
	/// <summary>
	/// CheckTime starts at DateTime.MinValue, so the first call returns true. After that it returns
	/// true only once the RefreshTime minutes set by Refresh have passed.
	/// </summary>
	public static bool CheckRefresh ()
	{
		return (DateTime.Now.CompareTo (RankingDataSet.CheckTime) >= 0);
	}
	
	/// <summary>
	/// Replaces both the list and the level counts, and LevelCounts takes the length of the
	/// incoming data. Any exception is swallowed before CheckTime advances, so CheckRefresh keeps
	/// returning true.
	/// </summary>
	public static void Refresh (string RankingData, string CountData)
	{
		try {
			string[] arr = RankingData.Split (Token);
			RankingDatas.Clear ();
			for (int i = 0; i < arr.Length; i++) {
				if (arr [i] != string.Empty) {
					RankingData data = new RankingData (arr [i]);
					RankingDatas.Add (data);
				}
			}
			RefreshRank ();
			
			arr = CountData.Split (Token);
			LevelCounts = new int[arr.Length];
			for (int i = 0; i < arr.Length; i++) {
				LevelCounts [i] = 0;
				int.TryParse (arr [i], out LevelCounts [i]);
			}
			
			RefreshLevel ();
			CheckTime = DateTime.Now.AddMinutes (RefreshTime);
		} catch {
		}
	}
	
	/// <summary>
	/// The level is the highest index whose threshold the score reaches; for example, 1,200,000
	/// gives level 2. On a change, one count moves from the old level to the new one, but
	/// user.Level itself is not assigned here.
	/// </summary>
	public static int CheckScoreLevel (UserData user)
	{
		int NowLevel = 0;
		for (int i = 0; i < ScoreLevels.Length; i++) {
			if (user.Score >= ScoreLevels [i])
				NowLevel = i;
		}
		if (user.Level != NowLevel) {
			LevelCounts [user.Level]--;
			LevelCounts [NowLevel]++;
			RefreshLevel ();
		}
		return NowLevel;
	}
	
	/// <summary>
	/// While the list is not full MinScore is 0, so any positive score gets past the first check.
	/// The user's existing entry is removed first so they appear once. They are inserted before the
	/// first lower score, so ties rank behind existing entries, or appended if there is room. The
	/// list is then trimmed to MaxCount.
	/// </summary>
	public static bool CheckRanking (UserData user)
	{
		if (user.Score <= MinScore)
			return false;
		bool Success = false;
		int Count = RankingDatas.Count;
		if (Count > MaxCount)
			Count = MaxCount;
		for (int i = 0; i < Count; i++) {
			RankingData data = (RankingData)RankingDatas [i];
			if (user.ID == data.UID) {
				RankingDatas.RemoveAt (i);
				Count = RankingDatas.Count;
				if (Count > MaxCount)
					Count = MaxCount;
				break;
			}
		}
		for (int i = 0; i < Count; i++) {
			RankingData data = (RankingData)RankingDatas [i];
			if (user.Score > data.Score) {
				RankingDatas.Insert (i, new RankingData (0, user.ID, user.Name, user.Score));
				Success = true;
				break;
			}
		}
		if (!Success) {
			if (RankingDatas.Count < MaxCount) {
				RankingDatas.Add (new RankingData (0, user.ID, user.Name, user.Score));
				Success = true;
			}
		}
		while (RankingDatas.Count > MaxCount) {
			RankingDatas.RemoveAt (RankingDatas.Count - 1);
		}
		if (Success)
			RefreshRank ();
		
		return Success;
	}
	
	/// <summary>
	/// Ranks are numbered 1..n in list order. A MinScore of 0 is treated as unset. MaxScore takes
	/// the score of the first entry whose UID is below NPCIDBase.
	/// </summary>
	private static void RefreshRank ()
	{
		try {
			MinScore = 0;
			MaxScore = 0;
			for (int i = 0; i < RankingDatas.Count; i++) {
				RankingData data = (RankingData)RankingDatas [i];
				data.Rank = i + 1;
				if (MinScore == 0)
					MinScore = data.Score;
				else if (MinScore > data.Score)
					MinScore = data.Score;
					
				if (data.UID < NPCIDBase)
				if (MaxScore == 0)
					MaxScore = data.Score;
			}
			// A list that is not full resets MinScore to 0, so CheckRanking lets any positive
			// score in.
			if (RankingDatas.Count < MaxCount)
				MinScore = 0;
			
			ArrayList arr = new ArrayList ();
			for (int i = 0; i < RankingDatas.Count; i++) {
				RankingData data = (RankingData)RankingDatas [i];
				arr.Add (data.GetStructData ());
			}
			
			string[] datas = (string[])arr.ToArray (typeof(string));
			RankingStructData = string.Join (Token.ToString (), datas);
		} catch {
		}
	}

	private static void RefreshLevel ()
	{
		try {
			
			string[] datas = new string[LevelCounts.Length];
			for (int i = 0; i < datas.Length; i++) {
				datas [i] = LevelCounts [i].ToString ();
			}
			
			LevelStructData = string.Join (Token.ToString (), datas);
		} catch {
		}
	}
	
	/// <summary>
	/// Parses the same ';'-joined string as Refresh without touching static state, skipping empty
	/// entries.
	/// </summary>
	public static ArrayList GetRankingList (string RankingData)
	{
		ArrayList arr = new ArrayList ();
		string[] datas = RankingData.Split (Token);
		for (int i = 0; i < datas.Length; i++) {
			if (datas [i] != string.Empty) {
				RankingData data = new RankingData (datas [i]);
				arr.Add (data);	
			}
		}
		return arr;
	}

	/// <summary>
	/// Entries that fail to parse become 0, and the array has one slot per ';'-separated field.
	/// </summary>
	public static int[] GetLevelCountList (string CountData)
	{
		string[] arr = CountData.Split (Token);
		int[] counts = new int[arr.Length];
		for (int i = 0; i < arr.Length; i++) {
			counts [i] = 0;
			int.TryParse (arr [i], out counts [i]);
		}
		return counts;
	}	
}
