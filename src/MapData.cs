/*
 * Serializable map layout: a stage number plus a list of balls, each with a level and an integer
 * x, y, z position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class Pos{
	public int x;
	public int	y;
	public int	z;
}

[System.Serializable]
public class BallMapData{
	public int level;
	public Pos pos;
}
[System.Serializable]
public class MapData{
	public int stage{ get; set; }
	public List<BallMapData> ball_list{ get; set;}
}
