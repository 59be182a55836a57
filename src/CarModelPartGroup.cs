using UnityEngine;

public class CarModelPartGroup : MonoBehaviour {

	/// <summary>
	/// Slots are read by CarModel.SetExtraPartGroup during a race, and nitro flames are spawned
	/// under them.
	/// </summary>
	public GameObject[] nitroEffectSlots; // would be better to find the nitro flame slots in the parts group, however since we preload the parts data we can't do that since the objects aren't instantiated yet


    
}
