/*
 * Shows or hides the checkmark object of a versus map checkbox.
 */
using UnityEngine;

public class VersusMapCheckbox : MonoBehaviour {
    public GameObject checkmark;

    public void SetCheckmark(bool on) {
        checkmark.SetActive(on);
    }
}
