/*
 * Base holding a selected quality index, limited to 0 to 2.
 */
using UnityEngine;

public class MultiQuality : MonoBehaviour
{
    [Range(0, 2)]
    public int selectedQualityNo;
}
