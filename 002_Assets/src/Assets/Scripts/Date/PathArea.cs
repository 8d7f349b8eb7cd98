/*
 * One rectangle of a fish path. FishData.SetPath picks a random spot inside x, y, width and
 * height, and uses speed to time the move to it.
 */
using System;
using System.Collections;

public class PathArea
{
	public string id;
	// 座標別 1:世界 2:上一點的相對位置
	public int way;
	public int x;
	public int y;
	public int width;
	public int height;
	// 速度: 每秒移動的區塊單位數 (同 PathPoint.GetMoveTime; SetPathByListAtWorld 時為路徑單位)
	public int speed;
	
	public PathArea ()
	{
	}
	
	public PathArea (string id, int way, int x, int y, int width, int height, int speed)
	{
		this.id = id;
		this.way = way;
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
		this.speed = speed;
	}
}
