using UnityEngine;

public class LoadingController : MonoBehaviour {

	bool loadOnce;

	// Update is called once per frame
	void Update () {
		if (loadOnce)
			return;

		loadOnce = true;

		Application.LoadLevel(GlobalData.sceneToLoad);
	}
}
