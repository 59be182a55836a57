/*
 * Writes a car's name, rating and, optionally, its best time into three text meshes of a profile
 * row.
 */
using UnityEngine;

public class ProfileCarItem : MonoBehaviour
{

    public TextMesh nameDisplay;
    public TextMesh ratingDisplay;
    public TextMesh bestTimeDisplay;

    /// <summary>
    /// This overload leaves bestTimeDisplay holding whatever it showed before.
    /// </summary>
    public void Set(string name, string rating)
    {
        nameDisplay.text = name;
        ratingDisplay.text = rating;
    }

    public void Set(string name, string rating, string bestTime)
    {
        nameDisplay.text = name;
        ratingDisplay.text = rating;
        bestTimeDisplay.text = bestTime;
    }
}
