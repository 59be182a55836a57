using DG.Tweening;
using UnityEngine;

/// <summary>
/// Spins the object once about local Y in one second, then deactivates it.
/// </summary>
public class GFXLoader : MonoBehaviour{

	void Start () {
		transform.DOLocalRotate (new Vector3 (0, 360, 0), 1, RotateMode.LocalAxisAdd).SetEase (Ease.Linear).OnComplete (() => { 
			if (gameObject) {
				gameObject.SetActive (false);
			}
		});
	}
}
