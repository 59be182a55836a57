/*
 * Base window whose show, hide and active state map directly onto the GameObject's active flag.
 */
using UnityEngine;

public class Window : MonoBehaviour {

	public virtual void Show () {
		SetActive(true);
	}

	public virtual void Hide () {
		SetActive(false);
	}

	public virtual void SetActive(bool active) {
		gameObject.SetActive(active);
	}

	public virtual bool IsActive () {
		return gameObject.activeSelf;
	}
}
