/*
 * Shows a five-row league table around the player for one tier and can animate the player
 * overtaking the row above. SetForTier fills the rows from the tier's influence race group, sets
 * the progress bar and picks which message group shows. AnimateForNext then plays a tween sequence
 * that swaps the player with the next row, fills the bar by one step and ends with a bounce. The
 * entries in items are reordered during the swap, and playerItemIndex tracks the player's row
 * throughout. Escape closes the window only after the animation has finished.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class RankingWindow : Window, IEscapeBackable {

    public Transform body;

    public SpriteRenderer characterPic;

    public Sprite inactiveBG;
    public Sprite activeBG;
    public Sprite playerBG;

    public Sprite trophyGold;
    public Sprite trophySilver;
    public Sprite trophyBronze;

    public Transform itemParent;
    public RankingWindowItem[] items;
    /// <summary>
    /// Index into items of the player's row; SwapPlayerInfo lowers it by one.
    /// </summary>
    int playerItemIndex;

    public ParticleSystem particles;

    public ProgressBar bar;
    float barProgressInitial;
    float barProgressNext;

    System.Action onButtonPress;

    public GameObject gratsGroup;
    public GameObject nonGratsGroup;

    bool escapeEnabled;

    [SerializeField]
    bool isMultiWindow;

    /// <summary>
    /// The position text and trophy stay with the slot while the rows themselves trade places, so
    /// the player's row takes the better position. Requires playerItemIndex to be at least 1.
    /// </summary>
    void SwapPlayerInfo() {
        //do sprite swapping
        RankingWindowItem item = items[playerItemIndex];
        RankingWindowItem nextItem = items[playerItemIndex - 1];

        //string
        string posText = item.positionDisplay.text;
        string nextPosText = nextItem.positionDisplay.text;
        //sprite
        Sprite trophy = item.trophyDisplay.sprite;
        Sprite nextTrophy = nextItem.trophyDisplay.sprite;
        //swap
        item.positionDisplay.text = nextPosText;
        item.trophyDisplay.sprite = nextTrophy;
        nextItem.positionDisplay.text = posText;
        nextItem.trophyDisplay.sprite = trophy;
        nextItem.underlay.sprite = inactiveBG;
        //store in items
        items[playerItemIndex - 1] = item;
        items[playerItemIndex] = nextItem;

        playerItemIndex--;
    }

    void BounceUp() {
        items[playerItemIndex].trophyDisplay.transform.DOScale(new Vector3(1.134f, 1.134f, 1.134f), 0.5f);
        var mat = items[playerItemIndex].underlay.material;
        DOTween.To(x => mat.SetFloat("_Progress", x), 1, 0, 0.6f);
        // Particles play only on a row with a trophy, which means positions 1 to 3.
        if (items[playerItemIndex].trophyDisplay.sprite != null) {
            particles.transform.SetPositionXY(items[playerItemIndex].trophyDisplay.transform.position);
            particles.Play();
        }
        MenuAudio.instance.PlayGratification();
    }

    public void SetForTier(int tier, bool offsetForAnim = true) {
        InfluenceRaceGroup group = RaceManager.Instance.GetTierData(tier).influenceRaceGroup;

        // Destroy any existing Car
        foreach (Transform t in characterPic.transform.GetComponentsInChildren<Transform>(true)) {
            if (t != characterPic.transform)
                Destroy(t.gameObject);
        }

        // Passing offsetForAnim as false counts the current step one further.
        int currentStep = group.CurrentStep;

        if (!offsetForAnim)
            currentStep++;

        int offsetForBounce = 0;
        // The offset shifts the five-row window so it stays within the race list near either end.
        // For example, at the last step (MaxStep) the offset is 2, which puts three opponents
        // below the player and one above.
        if (currentStep < 2)
            offsetForBounce = -1;
        else if (currentStep == group.MaxStep - 2)
            offsetForBounce = 0;
        else if (currentStep == group.MaxStep - 1)
            offsetForBounce = 1;
        else if (currentStep == group.MaxStep)
            offsetForBounce = 2;
        else if (currentStep == group.MaxStep + 1)
            offsetForBounce = 3;


        // Worked example with MaxStep 10 and step 5: the offset is 0, the displayed base is 4, the
        // player's race index is 4, and races 3 to 6 are used. The player row is items[3] at
        // position 7, with one opponent below at 8 and three above at 6, 5 and 4.
        int initialPosition = (group.MaxStep - currentStep);
        int initialPositionDisplay = initialPosition - 1 + offsetForBounce;
        int playerIndex = currentStep - 1;
        int upIndex = playerIndex - 1 - offsetForBounce;
        int downIndex = playerIndex + 2 - offsetForBounce;

        // set opponent info
        int index = 4;
        for (int i = upIndex; i < playerIndex; i++) {
            AIRaceData d = group.races[i];
            Opponent opponent = d.GetOpponent();
            Opponent multiOpponent = UseMultiplayer() ? MultiplayerPlayerData.rankingOpponents[tier, i] : null;
            items[index].Set(initialPositionDisplay + index, opponent.Name, CarManager.Instance.GetCar(opponent.carParams.id).displayName, GetTrophy(initialPositionDisplay + index), inactiveBG, multiOpponent);
            index--;
        }

        // set player info
        IUserProfile multiProfile = UseMultiplayer() ? MultiplayerController.playerProfile : null;
        items[index].Set(initialPositionDisplay + index, PlayerData.Name, CarManager.Instance.CurrentPlayerCarData.displayName, GetTrophy(initialPositionDisplay + index),
                playerBG, multiProfile);

        items[index].underlay.color = Color.green;

        playerItemIndex = index;
        index--;

        for (int i = playerIndex; i <= downIndex; i++) {
            AIRaceData d = group.races[i];
            Opponent opponent = d.GetOpponent();
            Opponent multiOpponent = UseMultiplayer() ? MultiplayerPlayerData.rankingOpponents[tier, i] : null;
            items[index].Set(initialPositionDisplay + index, opponent.Name, CarManager.Instance.GetCar(opponent.carParams.id).displayName, GetTrophy(initialPositionDisplay + index), activeBG, multiOpponent);
            index--;
        }

        // The bar shows the fraction of completed steps; for example, step 5 of 10 starts at 0.4
        // and AnimateForNext fills it to 0.5.
        barProgressInitial = (currentStep - 1) / (float)group.MaxStep;
        barProgressNext = currentStep / (float)group.MaxStep;
        bar.Init();
        bar.Set(barProgressInitial);

        // In multiplayer, or for the multi window, neither message group shows. Otherwise the
        // non-congratulation group shows until AnimateForNext swaps in the congratulation group.
        if (MultiplayerController.CanUseMultiplayer() || isMultiWindow) {
            gratsGroup.SetActive(false);
            nonGratsGroup.SetActive(false);
        }
        else {
            gratsGroup.SetActive(false);
            nonGratsGroup.SetActive(true);
        }
    }

    bool UseMultiplayer() {
        // Multiplayer data is never used when running in the editor.
        return MultiplayerController.CanUseMultiplayer() && !Application.isEditor;
    }

    public void AnimateForNext() {

        //disable until animation is over
        escapeEnabled = false;

        Transform playerTrans = items[playerItemIndex].transform;
        Vector3 pos = playerTrans.localPosition;
        // Moves the player's row to z -3 so it is drawn in front of the row it passes.
        playerTrans.SetLocalPositionZ(-3);
        Transform nextTrans = items[playerItemIndex - 1].transform;
        Vector3 nextPos = nextTrans.localPosition;
        //set colours
        items[playerItemIndex - 1].underlay.color = Color.blue;
        items[playerItemIndex].underlay.color = Color.green;

        //anim
        Sequence seq = DOTween.Sequence();
        // From combined with SetRelative slides the body in from 720 units above its current local
        // position.
        seq.Append(body.DOLocalMoveY(720, 0.3f).From().SetRelative());
        seq.Append(playerTrans.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f));
        seq.Append(playerTrans.DOLocalMoveY(nextPos.y, 0.25f).SetEase(Ease.Linear));
        // The trophy shrinks to zero halfway through the move, at the point where SwapPlayerInfo
        // exchanges the labels; BounceUp later scales it back up.
        seq.Join(items[playerItemIndex].trophyDisplay.transform.DOScale(Vector3.zero, 0.125f).OnComplete(SwapPlayerInfo));
        seq.Join(nextTrans.DOLocalMoveY(pos.y, 0.25f).SetEase(Ease.Linear));
        seq.Join(DOTween.To(x => bar.Set(x), barProgressInitial, barProgressNext, 0.25f));
        seq.Append(playerTrans.DOScale(Vector3.one, 0.25f).SetEase(Ease.InSine));
        // BounceUp fires at the bottom of the squash, on the row that is now the player's.
        seq.Append(itemParent.DOScale(new Vector3(0.96f, 0.96f, 0.96f), 0.15f).SetEase(Ease.OutSine).OnComplete(BounceUp));
        seq.Append(itemParent.DOScale(Vector3.one, 0.15f).SetEase(Ease.InSine));

        //finished, enable escape
        seq.OnComplete(EnableEscape);

        MenuAudio.instance.PlaySwish();

        if (!MultiplayerController.CanUseMultiplayer() && !isMultiWindow) {
            gratsGroup.SetActive(true);
            nonGratsGroup.SetActive(false);
        }

    }

    public Sprite GetTrophy(int position) {
        switch (position) {
            case 1:
                return trophyGold;
            case 2:
                return trophySilver;
            case 3:
                return trophyBronze;

        }

        return null;
    }

    public void SetButtonAction(System.Action onButtonPress) {
        this.onButtonPress = onButtonPress;
    }

    #region UI Events

    void ButtonAction() {
        if (onButtonPress != null) {
            onButtonPress.Invoke();
        }
        Hide();
    }

    void EnableEscape() {
        escapeEnabled = true;
    }

    #endregion

    public override void Show() {
        base.Show();
        EscapeButtonHandler.Register(this);
    }

    public override void Hide() {
        base.Hide();
        EscapeButtonHandler.Deregister(this);
    }

    public void EscapeButtonAction() {
        if (escapeEnabled)
            Hide();
    }
}
