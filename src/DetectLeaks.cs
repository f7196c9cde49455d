/*
 * Counts every loaded UnityEngine object by runtime type on each GUI event and prints the counts,
 * largest first, as labels. The object survives scene loads, so the counts can be watched across
 * them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
//
// Lists loaded objects by type and count on the GUI for debugging memory leaks
//
public class DetectLeaks : MonoBehaviour {
	void Start() {
		DontDestroyOnLoad(this.gameObject);
	}

	void OnGUI() {
		UnityEngine.Object[] sceneObjs = FindObjectsOfType(typeof(UnityEngine.Object));
		Dictionary<string, int> typeAndQuantity = new Dictionary<string, int>();

		foreach(UnityEngine.Object obj in sceneObjs)
			{
			string name = obj.GetType().ToString();

			if(typeAndQuantity.ContainsKey(name)) {
				typeAndQuantity[name]++;
			}
			else {
				typeAndQuantity[name] = 1;
			}
		}

		List<KeyValuePair<string, int>> sortedPairs = new List<KeyValuePair<string, int>>(typeAndQuantity);

		// Comparing next against first sorts the counts in descending order.
		sortedPairs.Sort(delegate(KeyValuePair<string, int> firstPair, KeyValuePair<string, int> nextPair) {
			return nextPair.Value.CompareTo(firstPair.Value);
			}
		);

		foreach(KeyValuePair<string, int> item in sortedPairs) {
			GUILayout.Label(item.Key + ": " + item.Value);
		}
	}
}
