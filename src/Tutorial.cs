/*
 * Data for a tutorial match: each side's tactic resource path, ten-character 0/1 enabled_players
 * strings, and waypoints with position, radius and type.
 */
using UnityEngine;
using System.Collections.Generic;
	
public class TutorialConfig{
	public List<WayPoint> waypoints;
	public string tactic1="newTactics/433";
	public string tactic2="newTactics/433";
	public string enabled_players1="0000001100";
	public string enabled_players2="1100000000";
	public TutorialConfig(){
		waypoints = new List<WayPoint>();
	}
}

public class WayPoint{
	public float x;
	public float y;
	public float radius;
	public WayPointType type;
	public WayPoint(){

	}
}
