using System;

// Either an Opponent or the Player by adding in a user profile
[Serializable]
public class MultiplayerRacer
{
    public string id;
    public string name;
    public string carId;

    public GameServicesUserProfile userProfile;

    public MultiplayerRacer() {}

    /// <summary>
    /// Copies id and name from the profile, so profile must not be null.
    /// </summary>
    public MultiplayerRacer(GameServicesUserProfile profile, string carId)
    {
        userProfile = profile;
        id          = profile.id;
        name        = profile.userName;
        this.carId  = carId;
    }
}
