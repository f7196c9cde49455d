/*
 * Abstract Unity base for GUI screens: Start runs CustomStart, and each Update runs CustomUpdate
 * and then goBack when Escape or the Menu key went down that frame. Clicks reach subclasses
 * through OnClickListenerWrapper.
 */
using UnityEngine;


public abstract class BravinexGUIController : MonoBehaviour {
	public abstract void CustomStart();
	public abstract void CustomUpdate();
	public abstract void OnClickListener(string gameobj, string element,int index, int player);
	public abstract void goBack();
	void Start () {
		CustomStart();
	}

	
	void Update () {
		CustomUpdate();
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu)) {
			goBack();
		}
	}
	public void OnClickListenerWrapper(string gameobj, string element,int index, int player) {
		OnClickListener(gameobj, element, index, player);
	}
	public virtual void OnFocusLost(string gameobj, string element) {
	}
	public virtual void OnFocusGet(string gameobj, string element) {
	}
	/// <summary>
	/// Returns null when no GameObject has that name or it has no BravinexGUI component; otherwise
	/// the lookup is left to FindElement.
	/// </summary>
	public BravinexGUI.GUIObject findGUIObject(string gameobj, string element) {
		GameObject go = GameObject.Find(gameobj) ;
		if (go == null) {
			return null;
		}
		BravinexGUI q = (BravinexGUI)go.GetComponent("BravinexGUI");
		if (q==null) {
			return null;
		}
		return q.FindElement(element);
		
	}
}
