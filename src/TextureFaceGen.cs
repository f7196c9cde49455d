/*
 * Caches player face textures as PNG files under Application.persistentDataPath, one file per
 * player id; id_comp never affects the path. setCachedTexture writes a face only when no file
 * exists, so it never replaces one.
 */
using System.IO;
using UnityEngine;

public class TextureFaceGen:MonoBehaviour {
	public TextureFaceGen(){
		
	}
	//para comprobar si esta cacheada
	public static bool isCached(int id){
			string path = "player_face_0_"+id;
			return File.Exists( Application.persistentDataPath+"/"+path ); 
	}

	//para cachear la textura
	public static void setCachedTexture(int id,int id_comp,Texture2D myTexture2D){

				string path = "player_face_0_"+id;
				//save
							
				if(!File.Exists( Application.persistentDataPath+"/"+path ) ) 	
					File.WriteAllBytes(Application.persistentDataPath+"/"+path, myTexture2D.EncodeToPNG() );

		
	}

	//para obtener la textura cacheada
	public static Texture2D getCached(int id,int id_comp){
		string path = "player_face_0_"+id;

		Texture2D tex=new Texture2D(128,128);	

		if(File.Exists( Application.persistentDataPath+"/"+path ) ) {



		byte[] fileData = File.ReadAllBytes(Application.persistentDataPath+"/"+path);
	
		tex.LoadImage(fileData); 
		return tex;	
		}
		
		// With no file, the new texture is destroyed and null is returned, so callers must check
		// for null.
		Destroy(tex);
		return null;

	}
}
