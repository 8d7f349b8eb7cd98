/*
 * Fixed stats for one fish species; FishDataSet holds the table and fills in MovePathNames during
 * Init.
 */
using System;
using System.Collections;

public class FishBaseData
{
	// UserLogData.FishCounts 的位置
	public int ID;
	// 動畫資料夾 (Photos/Fish/Name)
	public string Name;
	// PathAreaSet 的路徑名稱
	public string[] MovePathNames;
	public int Score;
	public int CatchRate;
	public int ConsumeHPMix;
	public int ConsumeHPMax;
	public int Size;
	public int AnimTime;
	
	public FishBaseData ()
	{
	}
}
