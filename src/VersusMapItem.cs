/*
 * Map pin showing progress toward the next unlock as a row of checkboxes, read from tier 1's boss
 * race group. Below four completed steps it draws four boxes with that many ticked; otherwise it
 * hides the row. Start builds the row once, and each later SetCheckbox call replaces the earlier
 * boxes.
 */
using UnityEngine;
using System.Collections.Generic;

public class VersusMapItem : MapItem {

    #region Variables
    [SerializeField] SpriteRenderer pic;
    List<VersusMapCheckbox> checkboxes;
    public GameObject checkboxPrefab;
    public GameObject checkboxParent;

    /// <summary>
    /// Horizontal spacing between checkbox centers.
    /// </summary>
    int checkmarkWidth = 50;
    #endregion

    #region Unity Defaults
    void Start() {
        SetCheckbox();
    }
    #endregion

    public void SetCheckbox() {
        // Four or more completed steps hide the checkbox row entirely.
        int racesToUnlockNext = RaceManager.Instance.GetTierData(1).bossRaceGroup.CurrentTotalStep;
        if (racesToUnlockNext < 4) {
            SetCheckbox(4, racesToUnlockNext);
        }
        else {
            checkboxParent.SetActive(false);
        }
    }

    // Called from outside the map item
    public void SetCheckbox(int checkboxCount, int checkmarkCount) {
        // Set X Position
        float iHateUnicode = -1 * Mathf.Max(checkboxCount - 1, 0) * checkmarkWidth / 2f;

        // create with checkboxes, replacing those of an earlier call
        if (checkboxes != null) {
            // Destroy takes effect at the end of the frame, but the list is replaced right away,
            // so later lookups see only the new boxes.
            foreach (VersusMapCheckbox checkbox in checkboxes) Destroy(checkbox.gameObject);
        }
        checkboxes = new List<VersusMapCheckbox>();
        for (int i = 0; i < checkboxCount; i++) {
            GameObject go = Instantiate(checkboxPrefab, checkboxParent.transform);
            // Centered around zero at y −10; for example, 4 boxes at width 50 start at −75 and sit
            // at −75, −25, 25, 75.
            go.transform.localPosition = new Vector3(iHateUnicode + i * checkmarkWidth, -10, 0);

            checkboxes.Add(go.GetComponent<VersusMapCheckbox>());
        }

        // checkmarkCount must not exceed checkboxCount; the call in SetCheckbox() keeps it below
        // 4.
        for (int i = 0; i < checkmarkCount; i++) {
            checkboxes[i].SetCheckmark(true);
        }

        for (int i = checkmarkCount; i < checkboxCount; i++) {
            checkboxes[i].SetCheckmark(false);
        }
    }

    public override void SetGrayedOut(bool grayedOut) {
        base.SetGrayedOut(grayedOut);

        // 1 draws the pin fully gray and 0 in full color.
        pic.material.SetFloat("_GrayscaleFactor", grayedOut ? 1f : 0f);
    }
}
