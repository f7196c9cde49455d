/*
 * Puts a texture on this object's renderer material, at Awake when one is assigned or later on
 * request.
 */
using UnityEngine;

public class SetStartTexture : MonoBehaviour {

	public Texture texture;

	// Use this for initialization
	void Awake () {
		if(texture != null)
		{
			renderer.material.mainTexture = texture;
		}
	}

	public void setNewTexture(Texture tx)
	{
		renderer.material.mainTexture = tx;
	}
}
