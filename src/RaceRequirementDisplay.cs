/*
 * Display for a race requirement with a picture and a car-name text; SetActive shows or hides the
 * whole object.
 */
using UnityEngine;

public class RaceRequirementDisplay : MonoBehaviour {

    public SpriteRenderer pic;

    public TextMesh carNameDisplay;

    public void ShowTier(string tier) 
	{
	}
	
	public void ShowCar(string carId)
	{
	}
	
	public void ShowBrand(string brandId) 
	{
	}

    public void SetActive(bool active) {
        gameObject.SetActive(active);
    }
}
