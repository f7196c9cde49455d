/*
 * Builds a crest image by tinting three child parts of this object from hex colour strings and
 * swapping the main texture of the principal-colours part. It then renders this object's camera
 * and writes the result to a PNG file. setColors runs these steps in order, so colours and texture
 * are in place before the render.
 */
using UnityEngine;

public class GenEscuts : MonoBehaviour {

    public Texture[] textures;

    void Start () {
    }

    void Update () {
	
	}

    /// <summary>
    /// Left-pads a short hex string with zeros and reads three two-digit channels. Null falls back
    /// to the default string. Example: "abc" becomes "000abc", giving 0, 10 and 188.
    /// </summary>
    private int[] convertColors(string c) {
	    if(c == null) c= "0000cc";
		for(int i=6-c.Length; i>0; i--) {
			c = "0"+c;
		}
	    int[] colors = new int[3];
	    colors[0] = int.Parse(c.Substring(0,2),System.Globalization.NumberStyles.AllowHexSpecifier );
	    colors[1] = int.Parse(c.Substring(2,2),System.Globalization.NumberStyles.AllowHexSpecifier );
	    colors[2] = int.Parse(c.Substring(4,2),System.Globalization.NumberStyles.AllowHexSpecifier );
	    return colors;
    }
	/* el patró acostuma a ser
	01 só el marc de la part on posa el nom
	02 el fons
	03 els colors principals
	*/
    public void setColors(string col_fons, string col_over, string col_aro, int type, string path) {
		Debug.Log(path);
        setPartColor(col_fons, "02_pla_fons");
        setPartColor(col_over, "03_pla_colors_principals");
        setPartColor(col_aro, "01_pla_aro");
        setPartTexture(type);
        saveTexture(path);
    }

    private void setPartTexture(int type) {
        Transform parte = transform.Find("03_pla_colors_principals");
        // type indexes textures directly, so it must lie within the array.
        parte.renderer.material.SetTexture("_MainTex", textures[type]);
    }


    public void setPartColor(string col, string partname) {
        int[] colores = convertColors(col);
        Transform parte = transform.Find(partname);
        parte.renderer.material.SetColor("_Color", new Color((float)colores[0]/255, (float)colores[1]/255, (float)colores[2]/255, 1));
    }

    /// <summary>
    /// Ambient light is forced to white for the render and restored afterwards.
    /// RenderTexture.active is pointed at the camera target because ReadPixels reads from it.
    /// </summary>
    public Texture2D getTexture2D() {
        gameObject.SetActive(true);
        Texture2D tempImage = new Texture2D(256, 256);
        Color temp = RenderSettings.ambientLight;
        RenderSettings.ambientLight = Color.white;
        camera.Render();
        RenderTexture prev = RenderTexture.active;
        RenderTexture.active = camera.targetTexture;
        tempImage.ReadPixels(new Rect(0, 0, camera.targetTexture.width, camera.targetTexture.height), 0, 0);
        tempImage.Apply();
        gameObject.SetActive(false);
        RenderTexture.active = prev;
        RenderSettings.ambientLight = temp;
        return tempImage;
    }

    public void saveTexture(string path) {
        Texture2D out_tex = getTexture2D();
        byte[] pngBytes = out_tex.EncodeToPNG();
        Destroy(out_tex);
        System.IO.File.WriteAllBytes(path, pngBytes);
    }
}
