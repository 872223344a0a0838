using System;
using UnityEngine;

public class LoadingSceneRedirect : MonoBehaviour {
	private void Awake() {
		// if we're in the editor and the loading scene hasn't been shown yet, then
		// this level may have been loaded on its own. in that case, we need to
		// destroy all of the existing objects in the scene and load the loading
		// scene.
		// 
		// otherwise, we've already done our initialization and can proceed, so we
		// destroy ourselves and let everything else in the scene load normally.
		if (Application.isEditor && !LoadingSceneLogic.LoadingSceneShown) {
			GameObject[] objects = FindObjectsOfType(typeof(GameObject)) as GameObject[];

			Array.ForEach(objects, x => {
				DestroyImmediate(x);
			});

			Application.LoadLevel(0);
		}
		else {
			Destroy(this.gameObject);
		}
	}
}
