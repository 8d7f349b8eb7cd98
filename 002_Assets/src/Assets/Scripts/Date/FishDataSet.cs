/*
 * Keeps up to 64 live fish made from a static species table. Init looks up each species' path
 * names in the shared PathAreaSet under its lock. CreateFish copies a species, gives the fish the
 * next numeric ID and builds its path from one randomly chosen path name. RemoveFish only flags a
 * fish; Check then packs the array, dropping flagged fish and fish whose path has ended, and
 * reports the IDs of the latter. Fishs stays packed: entries 0 to Count-1 are fish and the rest
 * are null.
 */
using System;
using System.Collections;

public class FishDataSet
{
	/// <summary>
	/// Sets the capacity of Fishs; CreateFish returns null once Count reaches it.
	/// </summary>
	static int MaxCount = 64;
	
	// 魚種 (海馬王放最後, 不隨機產生)
	static FishBaseData[] FishBaseDatas = {
		new FishBaseData () { ID = 0, Name = "ColoredCarp", Score = 100, CatchRate = 20, ConsumeHPMix = 5, ConsumeHPMax = 10, Size = 20, AnimTime = 20 },
		new FishBaseData () { ID = 1, Name = "FatGoldFish", Score = 150, CatchRate = 15, ConsumeHPMix = 5, ConsumeHPMax = 10, Size = 22, AnimTime = 20 },
		new FishBaseData () { ID = 2, Name = "Flatfish", Score = 200, CatchRate = 10, ConsumeHPMix = 8, ConsumeHPMax = 15, Size = 25, AnimTime = 25 },
		new FishBaseData () { ID = 3, Name = "Turtle", Score = 300, CatchRate = 5, ConsumeHPMix = 10, ConsumeHPMax = 20, Size = 30, AnimTime = 30 },
		new FishBaseData () { ID = 4, Name = "Frog", Score = 250, CatchRate = 10, ConsumeHPMix = 8, ConsumeHPMax = 15, Size = 20, AnimTime = 20 },
		new FishBaseData () { ID = 5, Name = "Shrimp", Score = 80, CatchRate = 25, ConsumeHPMix = 3, ConsumeHPMax = 6, Size = 15, AnimTime = 15 },
		new FishBaseData () { ID = 6, Name = "Seahorse", Score = 400, CatchRate = 5, ConsumeHPMix = 10, ConsumeHPMax = 20, Size = 25, AnimTime = 25 },
		new FishBaseData () { ID = 7, Name = "SeahorseBoss", Score = 2000, CatchRate = 0, ConsumeHPMix = 20, ConsumeHPMax = 40, Size = 50, AnimTime = 40 },
	};
	
	// 各魚種在 PathAreaSet 的路徑名稱字首 (名稱為字首, 字首01, 字首02...)
	static string[] PathNames = { "ColoredCarp", "FatGoldFish", "FlatFish", "Turtle", "Frot", "Shrimp", "Seahorse", "SeahorseBoss" };
	
	/// <summary>
	/// Static, so every FishDataSet shares it; Init fills it while holding LockObject.
	/// </summary>
	static PathAreaSet PathAreas = new PathAreaSet ();
	
	// 活著的魚在前, 之後都是 null
	public FishData[] Fishs = new FishData[MaxCount];
	public int Count = 0;
	public int SeahorseBossID = 7;
	
	/// <summary>
	/// Starts as the shared RANDOM.Instance until Init supplies another.
	/// </summary>
	RANDOM RND = RANDOM.Instance;
	int NextID = 0;
	
	public int FishDataCount {
		get { return FishBaseDatas.Length; }
	}
	
	public void Init (RANDOM rnd)
	{
		RND = rnd;
		lock (PathAreas.LockObject) {
			PathAreas.Init ();
			for (int i = 0; i < FishBaseDatas.Length; i++) {
				// The species table is static, so names found by an earlier Init on any instance
				// are kept and not searched again.
				if (FishBaseDatas [i].MovePathNames != null)
					continue;
				ArrayList names = new ArrayList ();
				// Tries the bare prefix, then prefix01 to prefix99, and keeps the names
				// PathAreaSet has areas for: for Shrimp that is Shrimp, Shrimp01 through Shrimp99.
				// A species with no match gets an empty array.
				for (int j = 0; j < 100; j++) {
					string name = PathNames [i];
					if (j > 0)
						name += j.ToString ("00");
					if (PathAreas.GetPathAreaList (name).Areas != null)
						names.Add (name);
				}
				FishBaseDatas [i].MovePathNames = (string[])names.ToArray (typeof(string));
			}
		}
	}
	
	public void Clear ()
	{
		Array.Clear (Fishs, 0, Fishs.Length);
		Count = 0;
	}
	
	public FishData CreateRandomFish (int time)
	{
		return CreateFish (RND.GetRnd (SeahorseBossID), time);
	}
	
	public FishData CreateFish (int id, int time)
	{
		// A full set returns null without using up an ID.
		if (Count >= Fishs.Length)
			return null;
		FishBaseData fb = FishBaseDatas [id];
		FishData f = new FishData (fb);
		// id must index the species table (0 to 7). NextID only grows, so the first fish is "1"
		// and IDs are not reused.
		NextID++;
		f.ID = NextID.ToString ();
		f.SetPathByList (time, GetFishPathArea (fb.MovePathNames [RND.GetRnd (fb.MovePathNames.Length)]));
		Fishs [Count] = f;
		Count++;
		return f;
	}
	
	// 只標記為不活動, 留在原位直到 Check 整理
	public void RemoveFish (FishData f)
	{
		f.IsActive = false;
	}
	
	// 移除已被移除及路徑已結束的魚, 傳回路徑已結束的魚的 ID (以 ',' 分隔)
	public string Check (int time)
	{
		ArrayList ids = new ArrayList ();
		int n = 0;
		// Packs the array in place, keeping order: each fish still active moves down to slot n. A
		// fish whose path just ended is reported; one flagged earlier by RemoveFish is dropped
		// without being reported. Example: A ended, B removed, C alive gives Fishs [C], Count 1
		// and returns A's ID.
		for (int i = 0; i < Count; i++) {
			FishData f = Fishs [i];
			if (f.IsActive && time > f.Path.EndTime) {
				ids.Add (f.ID);
				f.IsActive = false;
			}
			if (f.IsActive)
				Fishs [n++] = f;
		}
		// Nulls the vacated slots so every entry past Count stays null.
		Array.Clear (Fishs, n, Count - n);
		Count = n;
		// Returns an empty string when no path has ended.
		return string.Join (",", (string[])ids.ToArray (typeof(string)));
	}
	
	public FishBaseData GetFishData (int id)
	{
		return FishBaseDatas [id];
	}
	
	public FishBaseData GetFishData (string name)
	{
		// Linear search by Name; returns null when no species matches.
		for (int i = 0; i < FishBaseDatas.Length; i++)
			if (FishBaseDatas [i].Name == name)
				return FishBaseDatas [i];
		return null;
	}
	
	public ArrayList GetFishPathArea (string name)
	{
		return PathAreas.GetPathAreaList (name).Areas;
	}
}
