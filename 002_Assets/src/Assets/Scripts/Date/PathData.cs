/*
 * Holds a timed path of integer points and turns a clock value into a smoothed position along it.
 * The string constructor parses a '|'-separated record (start time, end time, point count, then
 * "x.y.MoveTime" points), and GetStructData writes the same layout back. GetNowPostion makes the
 * clock relative to StartTime, finds the current segment by summing MoveTime values, and blends
 * four neighbouring points with a cubic Hermite curve. ChangePathSpeed rescales the remaining
 * segments and shifts StartTime, EndTime and TotalTime to match.
 */
using UnityEngine;
using System;
using System.Collections;

public class PathAreaItem
{
	public ArrayList Areas;
	public int LastTime;
	
	public PathAreaItem ()
	{
	}
}

public class PathData
{
	public PathPoint[]	PathPoints;
	
	public int StartTime;
	public int EndTime;
	public int TotalTime;
	
	public PathPostion NowPostion;
	
	#region Constants

	/// <summary>
	/// AreaBound scaled by AreaToPathRate gives PathBound's size: 300x200 times 10 is 3000x2000.
	/// </summary>
	public static PathRect AreaBound = new PathRect (0, 0, 300, 200);
	public static PathRect PathBound = new PathRect (0, 0, 3000, 2000);
	public static PathRect ViewBound = new PathRect (500, 250, 2000, 1250);
	public static PathRect CatchBound = new PathRect (550, 500, 1900, 1000);
	
	public static int AreaToPathRate = 10;
	
	public static int FishMoveSpeed = 1;
	
	public static float ItemSizeRate = 3.5f;
	
	static char Token = '|';
	static char Token2 = '.';

	#endregion
	
	public PathData ()
	{
	}
	
	/// <summary>
	/// Fewer than three fields returns early and leaves PathPoints null. For example,
	/// "100|600|2|0.0.0|30.40.500" gives StartTime 100, EndTime 600, TotalTime 500 and two points.
	/// TotalTime comes from this header, not from the MoveTime sum.
	/// </summary>
	public PathData (string Data)
	{
		string[] arr = Data.Split (Token);
		if (arr.Length < 3)
			return;
		int.TryParse (arr [0], out StartTime);
		int.TryParse (arr [1], out EndTime);
		
		TotalTime = this.EndTime - this.StartTime;
		int Count = 0;
		int.TryParse (arr [2], out Count);
		// Clamps the declared count to the fields actually present, so a header claiming 5 points
		// with 2 supplied yields 2.
		if (Count > arr.Length - 3)
			Count = arr.Length - 3;
		if (Count < 0)
			Count = 0;
		PathPoints = new PathPoint[Count];
		for (int i = 0; i < PathPoints.Length; i++) {
			PathPoints [i] = new PathPoint ();
			if (arr.Length <= 3 + i)
				continue;
			// Each point must carry three '.'-separated parts: x, y and MoveTime.
			string[] ds = arr [3 + i].Split (Token2);
			int.TryParse (ds [0], out PathPoints [i].x);
			int.TryParse (ds [1], out PathPoints [i].y);
			int.TryParse (ds [2], out PathPoints [i].MoveTime);
		}
	}
	
	public string GetStructData ()
	{
		ArrayList arr = new ArrayList ();
		arr.Add (StartTime.ToString ());
		arr.Add (EndTime.ToString ());
		arr.Add (PathPoints.Length.ToString ());
		
		for (int i = 0; i < PathPoints.Length; i++)
			arr.Add (string.Empty + PathPoints [i].x + Token2 + PathPoints [i].y + Token2 + PathPoints [i].MoveTime);
		
		string[] datas = (string[])arr.ToArray (typeof(string));
		return string.Join (Token.ToString (), datas);
	}
	
	public int GetThrowTime (int SystemTime)
	{
		return SystemTime - this.StartTime;
	}

	/// <summary>
	/// Before the start (negative relative time) the first point is returned. A null or empty path
	/// gives a default (0,0) position.
	/// </summary>
	public PathPostion GetNowPostion (int SystemTime)
	{
		int t = SystemTime - this.StartTime;
		
		if (t >= 0)
			return GetPathPostion (t);		
		
		if (this.PathPoints == null)
			return new PathPostion ();
		if (this.PathPoints.Length == 0)
			return new PathPostion ();
		return new PathPostion (this.PathPoints [0]);
	}
	
	/// <summary>
	/// MoveTime of point i is the duration of the segment from point i-1 to point i, so point 0's
	/// MoveTime is never read. The ends clamp to the first point and, once t reaches TotalTime, to
	/// the last point.
	/// </summary>
	private PathPostion GetPathPostion (int t)
	{
		if (this.PathPoints == null)
			return new PathPostion ();
		if (this.PathPoints.Length == 0)
			return new PathPostion ();
		if (t <= 0)
			return new PathPostion (this.PathPoints [0]);
		if (t >= this.TotalTime)
			return new PathPostion (this.PathPoints [this.PathPoints.Length - 1]);
		
		int Before = 0;
		int TotalBefore = 0;
		int TotalAfter = 0;
	
		// For MoveTimes [_,200,300] and t=250: at i=1, 250<200 fails, so Before=1 and
		// TotalBefore=200. At i=2, 250<500 breaks, and Rate=(250-200)/300≈0.167.
		for (int i = 1; i < PathPoints.Length; i++) {
			TotalAfter = this.PathPoints [i].MoveTime;
			if (t < TotalBefore + TotalAfter)
				break;
			Before = i;
			TotalBefore += TotalAfter;
		}
		
		float Rate = (t - TotalBefore) * 1f / TotalAfter;
		
		int before2 = Before - 1;
		int after = Before + 1;
		int after2 = Before + 2;
		
		// At the path ends the missing neighbour is replaced by the end point itself. With 3
		// points and Before=1, after2 is 3 and clamps to 2.
		if (before2 < 0)
			before2 = 0;
		if (after >= PathPoints.Length)
			after = PathPoints.Length - 1;
		if (after2 >= PathPoints.Length)
			after2 = PathPoints.Length - 1;
		
		return this.GetSmoothPosition (PathPoints [before2], PathPoints [Before], PathPoints [after], PathPoints [after2], Rate);
		
	}

	/// <summary>
	/// Here t is an absolute clock value. Every segment that ends after t gets MoveTime multiplied
	/// by speed. For the segment containing t, StartTime moves so the current position is kept:
	/// with the segment starting at 200, t=250 and speed 0.5, StartShift is 50-25=25. The same
	/// moment then reads as 225, which is 25 into the halved segment.
	/// </summary>
	public void ChangePathSpeed (int t, float speed)
	{
		t -= this.StartTime;
		
		int TotalBefore = 0;
		int TotalAfter = 0;
		int StartShift = 0;
		int NewTotal = 0;
		
		for (int i = 1; i < PathPoints.Length; i++) {
			TotalAfter = this.PathPoints [i].MoveTime;
			
			if (TotalBefore + TotalAfter > t) {
				PathPoint PP = this.PathPoints [i];
				if (TotalBefore < t) {
					StartShift = (int)(t - TotalBefore - (t - TotalBefore) * speed);
				}
				PP.MoveTime = (int)(TotalAfter * speed);
				// PathPoint is a struct, so the modified copy has to be written back into the
				// array.
				PathPoints [i] = PP;
			}
			
			// TotalBefore advances by the unscaled duration, so later segments are still compared
			// against the old timeline.
			TotalBefore += TotalAfter;
			NewTotal += this.PathPoints [i].MoveTime;
		}
		
		this.TotalTime = NewTotal;
		this.StartTime += StartShift;
		this.EndTime = this.StartTime + this.TotalTime;
	}

	/// <summary>
	/// Catmull-Rom style blend with tangents half the neighbour difference. t=0 yields P1 and t=1
	/// yields P2, and the result is truncated to int.
	/// </summary>
	PathPostion GetSmoothPosition (PathPoint P0, PathPoint P1, PathPoint P2, PathPoint P3, float t)
	{
		float t_2 = t * t;
		float t_3 = t_2 * t;
		
		float f = 0.5f;
		float v0x = f * (P2.x - P0.x);
		float v0y = f * (P2.y - P0.y);
		
		float v1x = f * (P3.x - P1.x);
		float v1y = f * (P3.y - P1.y);
		
		float a = 2.0f * t_3 - 3 * t_2 + 1;
		float b = -2.0f * t_3 + 3 * t_2;
		float c = t_3 - 2 * t_2 + t;
		float d = t_3 - t_2;
		
		int px = (int)(a * P1.x + b * P2.x + c * v0x + d * v1x);
		int py = (int)(a * P1.y + b * P2.y + c * v0y + d * v1y);
		return new PathPostion ()
		{
			x = px,
			y = py
		};
	}

}


public struct PathPoint
{
	public PathPoint (int left, int top, int t)
	{
		this.x = left;
		this.y = top;
		this.MoveTime = t;
	}
	
	public PathPoint (PathPoint source)
	{
		this.x = source.x;
		this.y = source.y;
		this.MoveTime = source.MoveTime;
	}
	
	public int x;
	public int y;
	public int MoveTime;
	
	public static float Distance (PathPoint p1, PathPoint p2)
	{
		return (float)System.Math.Sqrt (System.Math.Pow (p1.x - p2.x, 2) + System.Math.Pow (p1.y - p2.y, 2));
	}

	public static int GetMoveTime (PathPoint p1, PathPoint p2)
	{
		float d = PathPoint.Distance (p1, p2);
		// 1000 / 10 is integer division, giving 100. A distance of 50 at FishMoveSpeed 1 therefore
		// gives 5000.
		float msPerPath = 1000 / PathData.AreaToPathRate;
		return (int)(d / PathData.FishMoveSpeed * msPerPath);
	}
		
}


public struct PathPostion
{
	public PathPostion (int left, int top)
	{
		x = left;
		y = top;
	}
	
	public PathPostion (PathPostion source)
	{
		x = source.x;
		y = source.y;
	}
	
	public PathPostion (PathPoint source)
	{
		x = source.x;
		y = source.y;
	}
	
	public int x;
	public int y;
	
	/// <summary>
	/// Clamps inclusively to the rectangle, whose right and bottom edges are x+width and y+height.
	/// </summary>
	public void SetBound (PathRect bound)
	{
		if (this.x < bound.x)
			this.x = bound.x;
		if (this.y < bound.y)
			this.y = bound.y;
		if (this.x > bound.x + bound.width)
			this.x = bound.x + bound.width;
		if (this.y > bound.y + bound.height)
			this.y = bound.y + bound.height;
	}
	
	/// <summary>
	/// Shrinks the rectangle by size on every side. For CatchBound with size 50, x is held to
	/// 600..2400.
	/// </summary>
	public void SetBound (PathRect bound, int size)
	{
		PathRect bound2 = bound;
		
		bound2.x += size;
		bound2.y += size;
		bound2.width -= size * 2;
		bound2.height -= size * 2;
		
		this.SetBound (bound2);
	}
	
	public static float Distance (PathPostion p1, PathPostion p2)
	{
		return (float)System.Math.Sqrt (System.Math.Pow (p1.x - p2.x, 2) + System.Math.Pow (p1.y - p2.y, 2));
	}
	
	/// <summary>
	/// Sizes 20 and 30 give: d=10 returns 1, d=40 returns 1-40/60≈0.33, and d=60 returns
	/// -60/50=-1.2. A negative result therefore means the gap beyond touching.
	/// </summary>
	public static float OverlapRate (PathPostion p1, int size1, PathPostion p2, int size2)
	{
		float d = PathPostion.Distance (p1, p2);
		
		if (d <= System.Math.Min (size1, size2))
			return 1;
		if (d > size1 + size2)
			return -d / (size1 + size2);
		
		return 1 - d / (System.Math.Max (size1, size2) * 2);
	}		
}

public struct PathRect
{
	public PathRect (int left, int top, int w, int h)
	{
		x = left;
		y = top;
		width = w;
		height = h;
	}
	
	public int x;
	public int y;
	public int width;
	public int height;
}

public class RANDOM
{
	public static RANDOM Instance = new RANDOM ();

	System.Random r = new System.Random ();

	public RANDOM ()
	{
	}

	/// <summary>
	/// A non-positive range returns 0; otherwise the result lies in [0, range). All static calls
	/// share one System.Random.
	/// </summary>
	public int GetRnd (int range)
	{
		if (range <= 0)
			return 0;
		return r.Next (range);
	}
	
	public static int Rnd (int range)
	{
		return Instance.GetRnd (range);
	}

}
