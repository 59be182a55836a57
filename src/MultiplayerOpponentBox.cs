using UnityEngine;

public class MultiplayerOpponentBox : MonoBehaviour
{
    // Set in prefab
    public TextMeshBox nameLabel;
    public bool        isLoader;

    public TextMesh position;
    public TextMesh carName;

    public Sprite noPicSprite;

    [SerializeField] private MeshRenderer avatarDisplay;
    [SerializeField] private Texture2D    avatarPlaceholderTex;

    public MultiplayerRacer racer;

    /// <summary>
    /// Null or empty values leave the label's current text as it is; otherwise the text is cut to
    /// 15 characters.
    /// </summary>
    private void SetTextProperty(TextMesh source, string property)
    {
        if (!string.IsNullOrEmpty(property) && source != null)
        {
            source.text = property.ShortenTo(15);
        }
    }

    private void Start()
    {
        if (isLoader)
        {
            // An indicator that this is the "premium" loading screen opponent

            // Frankly it was just easier to take this whole box prefab and just use it as the loader too
            // rather than deal with google services compatibility /awkward static interface issues in loader prefab
            SetRacer( MultiplayerController.instance.currentOpponent );
        }
    }

    /// <summary>
    /// The loader branch reads racer.carId, so a loader box needs a non-null racer.
    /// </summary>
    public void SetRacer( MultiplayerRacer racer )
    {
        this.racer = racer;

        if (racer != null)
        {
            nameLabel.SetText(racer.name);

            SetAvatar(racer.userProfile != null ? racer.userProfile.image : null);
        }

        if (isLoader)
        {
            // Set car of the racer
            SetTextProperty( carName, CarManager.Instance.GetCar( racer.carId ).displayName );

            // We only need this for regular
            if (Race.current.RaceVariant == RaceVariant.Regular)
            {
                // Set position
                InfluenceRaceGroup influenceRaceGroup = RaceManager.Instance.GetTierData( Race.current.raceData.Tier ).influenceRaceGroup;
                // Position counts down from the group's top step; e.g. MaxStep 10 and CurrentStep
                // 7 give 3, shown as an ordinal.
                int                positionIndex      = influenceRaceGroup.MaxStep - influenceRaceGroup.CurrentStep;
                SetTextProperty( position, FormatHelper.IntToOrdinal( positionIndex ) );
            }
            else
            {
                position.gameObject.SetActive( false );
            }
        }
    }

    /// <summary>
    /// A null or destroyed texture falls back to the placeholder. Reading .material gives this
    /// renderer its own material instance.
    /// </summary>
    private void SetAvatar(Texture2D avatarTexture)
    {
        if (avatarTexture)
        {
            avatarDisplay.material.mainTexture = avatarTexture;
        }
        else
        {
            avatarDisplay.material.mainTexture = avatarPlaceholderTex;
        }
    }
}
