/*
 * Dresses a player model by applying a generated or loaded texture to the body and to the active
 * hair mesh. It also shows only the hair style chosen for the player and scales the model by
 * player height. Textures generated here are destroyed when replaced. The static helpers look up
 * team ids in a table and delete cached player files.
 */
using UnityEngine;

public class personalizer : MonoBehaviour
{
	public const int A = 1;
	public const int V = 2;
	public const int B = 3;
	public const int N = 4;
	public const int R = 5;
	public const int M = 6;
	public const int G = 7;

	public Transform[] hairs;
	public Transform body_mesh;

	/// <summary>
	/// True while the body texture was made by setPlayerCustome, so setPlayerTexture destroys it
	/// before replacing it.
	/// </summary>
	private bool generated_texture;

	//defaultscale va al principio de todos los cambios
	//se asigana cuando el player aun no ha sido transformado y siempre se actualiza el de arriba si su valor es 0
	private float default_scale;


	/// <summary>
	/// Rows of team id and value, read by getMainColor.
	/// </summary>
	static int [,] maincolor =
		new int[,]
	{
		{294,1},
		{297,2},
		{299,3},
		{301,4},
		{303,2},
		{305,3},
		{307,6},
		{309,1},
		{311,3},
		{313,5},
		{315,3},
		{317,1},
		{319,5},
		{321,3},
		{323,1},
		{325,5},
		{327,5},
		{329,5},
		{331,5},
		{333,1},
		{335,3},
		{337,4},
		{339,5},
		{341,5},
		{343,3},
		{345,3},
		{347,2},
		{349,3},
		{351,5},
		{353,6},
		{355,6},
		{357,6},
		{359,3},
		{361,6},
		{363,5},
		{365,2},
		{367,5},
		{369,1},
		{371,6},
		{373,1},
		{375,5},
		{377,5},
		{379,6},
		{381,5},
		{383,3},
		{385,5},
		{387,5},
		{389,2},
		{391,5},
		{393,6},
		{395,3},
		{397,5},
		{399,3},
		{401,3},
		{403,5},
		{405,2},
		{407,6},
		{409,3},
		{411,5},
		{413,7},
		{415,5}
		};

	public static int getMainColor(int id_team)
	{
		int i = 0;

		// A linear scan over the 61 rows; for example, 297 returns 2, and an id that is not listed
		// returns 0.
		while(i<61 && maincolor[i,0]!=id_team)
			i++;

		if(i<61)
			return maincolor[i,1];
		else
			return 0;
	}

	private void setPlayerTexture(Texture t)
	{
		// Loaded textures are never destroyed, only generated ones.
		if(generated_texture && (body_mesh.renderer.material.mainTexture != null))
		{
			UnityEngine.MonoBehaviour.DestroyImmediate(body_mesh.renderer.material.mainTexture,false);
			generated_texture = false;
		}

		body_mesh.renderer.material.mainTexture = t;

		// Inactive hairs keep their old texture.
		for(int i=0; i<hairs.Length; i++)
		{
			if(hairs[i].gameObject.activeSelf)
			{
				hairs[i].renderer.material.mainTexture = t;
			}
		}
	}

	public  void setCaptainCustome(Player p)
	{
		Team t = Team.loadTeam(GlobalData.database,p.id_team);
		
		// The captain texture comes from Resources by team id, not from the generator.
		Texture tx = (Texture)Resources.Load("captains/captain_" + p.id_team);

		setPlayerTexture(tx);
		
		for(int i=0; i<hairs.Length; i++)
		{
			hairs[i].gameObject.SetActive(false);
		}
		
		if(p.hair_style>0)
		{
			// Clamps the style into 1..hairs.Length and writes it back to the player; with 3
			// hairs, style 5 becomes 3 and hairs[2] is shown.
			p.hair_style = Mathf.Clamp(p.hair_style, 1, hairs.Length);
			hairs[p.hair_style-1].gameObject.SetActive(true);
		}

	}
	public void setPlayerCustome(TextureGen texgen, Player p, Team t, bool force_rewrite)
    {
        int flag_index = 0;
		bool isNumeric = int.TryParse(t.flag, out flag_index);
		
		if(!isNumeric)
			flag_index = 0;

		// Any shirt other than 0 replaces the team flag: shirts 3 and 6 use index 62 and the rest
		// use 61.
		if(t.selected_shirt != 0)
		{
			if(t.selected_shirt == 3 || t.selected_shirt == 6)
			{
				flag_index = 62;
			}
			else
			{
				flag_index = 61;
			}

		}

		texgen.setFace(p.skin, p.bear,p.eyes, p.hair_color, p.hair_style, p.mouth, 
		               (t.selected_shirt ==0) ? t.col_dorsal : t.col_dorsal2, p.dorsal, flag_index);

		Texture tx = texgen.getCachedTexture(string.Empty, true);

		for(int i=0; i<hairs.Length; i++)
		{
			hairs[i].gameObject.SetActive(false);
		}
		
		if(p.hair_style>= 1)
		{
			p.hair_style = Mathf.Clamp(p.hair_style, 1, hairs.Length);
			hairs[p.hair_style-1].gameObject.SetActive(true);
		}
		
		setPlayerTexture(tx);
		// Set after setPlayerTexture, so the next change destroys this texture.
		generated_texture = true;
		
		int height = p.height;
		if(height > 0)
		{
			float base_height = height;
			float rest = base_height - 180;
			// rest*1.0f adds back exactly what was taken away, so base_height equals the height.
			base_height = 180 + rest*1.0f;

			// Captured once, so repeated calls do not compound the scale.
			if(default_scale == 0.0f)
				default_scale = this.transform.localScale.x;

			float newyscale = (default_scale * base_height) / 180;
			
			rest = newyscale - 58;
			
			// With default_scale 58 and height 198, y = 58*198/180 = 63.8, rest = 5.8 and xz = 58
			// - 1.45 = 56.55.
			float newxzscale = 58 - (rest * 0.25f);
			
			this.transform.localScale = new Vector3(newxzscale ,newyscale, newxzscale);
		}
	}
	public static void removeTexturePlayers(Player[] players)
	{
		foreach(Player player in players ){
			removeTexturePlayer(player);
		}
	}

	public static void removeTexturePlayer(Player player)
	{
		// Removes the cached files for equipment 0 and 1.
		removeTexturePlayer(player,0);
		removeTexturePlayer(player,1);
	}
	
	public static void removeTexturePlayer(Player player,int equipment)
	{
		string dir = Application.persistentDataPath;
		
		// Files are named player_<equipment>_<id> in the persistent data folder.
		string file = dir+"/player_"+equipment+"_"+player.id;

		if(System.IO.File.Exists(file))
		{
			System.IO.File.Delete(file);
		}
	}

	/// <summary>
	/// Starts with all hairs hidden and no generated texture to destroy.
	/// </summary>
	void Awake()
	{
		for(int i=0; i<hairs.Length; i++)
		{
			hairs[i].gameObject.SetActive(false);
		}

		generated_texture = false;
	}
}
