/*
 * Shows the joined credits text and sizes a vertical roller to fit it. Show fills the label and
 * restarts a coroutine that polls the label's bounds each frame. Once the label has height, the
 * coroutine copies that height into the roller's end so scrolling covers the whole text.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class CreditsWindow : Window, IEscapeBackable {
    public TextMeshPro label;
    public VerticalRoller roller;

    public override void Show() {
        base.Show();
        EscapeButtonHandler.Register(this);

        label.text = GameData.instance.creditsJoined;

        this.RestartCoroutine(RefreshRollerWhenLabelGenerated);
    }

    // Wait for TMP async processing before refreshing size
    private IEnumerator RefreshRollerWhenLabelGenerated() {
        // A height under 0.1 means the text has not been laid out yet, and using it would set the
        // roller end to about zero.
        while(label.bounds.size.y < 0.1f) {
            yield return null;
        }
        RefreshRollerEnd();
    }

    private void RefreshRollerEnd() {
        roller.end = label.bounds.size.y;
    }

    public override void Hide() {
        base.Hide();
        EscapeButtonHandler.Deregister(this);
    }

    #region UI Events

    private void HideAction() {
        Hide();
    }

    #endregion

    public void EscapeButtonAction() {
        Hide();
    }
}
