/*
 * Goes through every row of the teams table, one team per frame. It dresses the mesh as that
 * team's captain in the first shirt, then saves two screenshots and the body texture as PNG files
 * in C:/tmp, named by team id. It stops once it passes the last row.
 */
using UnityEngine;
using System.IO;
using System;
using System.Data;

public class genkits : MonoBehaviour {

	private Player captain;
	private DataTable teams;

	public TextureGen textgen;
	public personalizer mesh;

	private bool generated = false;
	private int i=0;

	// Use this for initialization
	void Start () {
		 
		if(GlobalData.database == null)
		{
			SqliteDatabase.initializeDB("main");
			GlobalData.database = new SqliteDatabase();
			GlobalData.database.Open("main.bytes"); 
		}
		teams = GlobalData.database.ExecuteQuery("select * from teams");
	}
	
	// Update is called once per frame
	void Update () {

		// Past the last row, generated stays true and no more rows are read.
		if(i>=teams.Rows.Count)
		{
			generated = true;
		}

		if(generated)
			return;
		Team team = Team.loadTeam(teams.Rows[i]);
		captain = Player.loadCaptain(GlobalData.database, team.id);
		
			team.selected_shirt = 0;
			mesh.setPlayerCustome(textgen, captain, team,true);
			saveTexture("" +team.id);

			i++;
	}

	private void saveTexture(string filename)
	{
		Application.CaptureScreenshot("C:/tmp/" + filename+".png");
		Application.CaptureScreenshot("C:/tmp/player_" + filename+".png");
		
		// The body texture here is the one that setPlayerCustome just generated.
		Texture2D tex = (Texture2D) mesh.body_mesh.renderer.material.mainTexture;
		byte[] bytes = tex.EncodeToPNG();

		Debug.Log("C:/tmp/captain_" + filename+".png");

		File.WriteAllBytes("C:/tmp/captain_" + filename+".png",bytes);
	}
}
