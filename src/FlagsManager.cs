/*
 * Maps an integer flag number to a flag texture. The number is used as a position in a fixed table
 * of asset names, and the texture is loaded from the "banderes" Resources folder. A static
 * accessor finds the single instance as a component on the music singleton's GameObject and caches
 * it.
 */
using UnityEngine;

public class FlagsManager : MonoBehaviour {

    public static string[] flags_names = { 
		"alemania", 
		"inglaterra", 
		"argelia", 
		"argentina", 
		"australia", 
		"belgica", 
		"bosnia", 
		"brasil", 
		"camerun", 
		"chile",
		"colombia",
		"corea_sur",
		"costa_marfil",
		"costa_rica",
		"croacia",
		"ecuador",
		"espana",
		"francia",
		"ghana",
		"grecia",
		"holanda",
		"honduras",
		"iran",
		"italia",
		"japo",
		"mexic",
		"nigeria",
		"portugal",
		"rusia",
		"suiza",
		"uruguay",
		"usa",
		"turquia", 
		"serbia", 
		"suecia", 
		"islandia", 
		"chequia", 
		"rumania",
		"gales",
		"tailandia",
		"arabia_saudita", 
		"malasia", 
		"xina", 
		"nueva_zelanda",
		"qatar",
		"peru",
		"paraguay",
		"venezuela",
		"bolivia",
		"panama",
		"jamaica",
		"guatemala",
		"canada",
		"senegal",
		"tunez",
		"egipto",
		"burkina_faso",
		"etiopia",
		"sudafrica",
		"marroc",
		"uplay",
		"empty" };
	
	private static FlagsManager instance = null;
	
	/// <summary>
	/// Returns null while the music singleton does not exist. Nothing is cached in that case, so a
	/// later call looks the component up again.
	/// </summary>
	public static FlagsManager GetInstance(){
		
		if (instance == null) {
			
			if ( MusicSingleton.GetInstance() == null)
				return null;
			else
				instance = MusicSingleton.GetInstance().gameObject.GetComponent< FlagsManager>();
		}
		
		return instance;
	}
	
	void Start () {
	
	}
	
	void Update () {
	
	}

	/// <summary>
	/// The index must lie between 0 and the table length minus one, or the array access throws.
	/// Resources.Load returns null when no asset has that path, so callers may get a null texture.
	/// </summary>
	public Texture getFlag(int index){
		return (Texture) Resources.Load("banderes/" + flags_names[index]);
	}

}
