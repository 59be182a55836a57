/*
 * Puts two preformatted time strings into the quarter-time and half-time text fields of a profile
 * tier row.
 */
using UnityEngine;
using TMPro;

public class ProfileTierItem : MonoBehaviour {

    public TextMeshPro quarterTimeDisplay;
    public TextMeshPro halfTimeDisplay;

    public void SetTimes(string quarterTime, string halfTime)
    {
        quarterTimeDisplay.text = quarterTime;
        halfTimeDisplay.text = halfTime;
    }
}
