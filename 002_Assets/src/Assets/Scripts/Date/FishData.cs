/*
 * Represents one live fish: stats copied from its species plus a timed path. It is serialized as
 * six comma-separated fields: ID, Name, Score, Size, AnimTime and path. SetPath turns an ordered
 * list of PathAreas into path points, one spot per area, each with a move time in milliseconds,
 * and sets the path's start, end and total time.
 */
using System;
using System.Collections;

public class FishData
{
	public string ID = string.Empty;
	public FishBaseData FishBase;
	public string Name = string.Empty;
	public int Score;
	public int Size;
	public int AnimTime;
	public PathData Path = new PathData ();
	public bool IsActive = true;
	
	static char Token = ',';
	
	public FishData (string Data)
	{
		string[] arr = Data.Split (Token);
		// With fewer than six fields every member keeps its default; numbers that fail to parse
		// become 0.
		if (arr.Length < 6)
			return;
		ID = arr [0];
		Name = arr [1];
		int.TryParse (arr [2], out Score);
		int.TryParse (arr [3], out Size);
		int.TryParse (arr [4], out AnimTime);
		Path = new PathData (arr [5]);
	}
	
	public FishData (FishBaseData fb)
	{
		FishBase = fb;
		Name = fb.Name;
		Score = fb.Score;
		Size = fb.Size;
		AnimTime = fb.AnimTime;
	}
	
	public string GetStructData ()
	{
		ArrayList arr = new ArrayList ();
		arr.Add (ID);
		arr.Add (Name);
		arr.Add (Score.ToString ());
		arr.Add (Size.ToString ());
		arr.Add (AnimTime.ToString ());
		arr.Add (Path.GetStructData ());
		
		string[] datas = (string[])arr.ToArray (typeof(string));
		return string.Join (Token.ToString (), datas);
	}
	
	// 區塊單位 (PathAreaSet)
	public void SetPathByList (int time, ArrayList areas)
	{
		SetPath (time, areas, PathData.AreaToPathRate);
	}
	
	// 路徑單位
	public void SetPathByListAtWorld (int time, ArrayList areas)
	{
		SetPath (time, areas, 1);
	}
	
	// 每個區塊取一點; 到達該點的時間 = 距離 / (該區塊速度 * rate) 秒, 速度是每秒的區塊單位 (同 PathPoint.GetMoveTime)
	void SetPath (int time, ArrayList areas, int rate)
	{
		PathData path = new PathData ();
		path.PathPoints = new PathPoint[areas.Count];
		PathPoint last = new PathPoint ();
		for (int i = 0; i < areas.Count; i++) {
			PathArea a = (PathArea)areas [i];
			PathPoint p = new PathPoint ((a.x + RANDOM.Rnd (a.width)) * rate, (a.y + RANDOM.Rnd (a.height)) * rate, 0);
			// When way is 2, the point is offset from the previous point instead of placed in
			// world coordinates.
			if (a.way == 2) {
				p.x += last.x;
				p.y += last.y;
			}
			if (i > 0 && a.speed > 0)
				p.MoveTime = (int)(PathPoint.Distance (last, p) * 1000 / (a.speed * rate));
			path.TotalTime += p.MoveTime;
			path.PathPoints [i] = p;
			last = p;
		}
		// Times are absolute from time, so EndTime is the moment after which FishDataSet.Check
		// reports the fish.
		path.StartTime = time;
		path.EndTime = time + path.TotalTime;
		Path = path;
	}
}
