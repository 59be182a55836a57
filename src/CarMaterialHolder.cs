using UnityEngine;

/// <summary>
/// The shared car materials of the scene: paints by colour id, glass, matte and wheels, each for
/// the garage and for the race.
/// </summary>
public class CarMaterialHolder : MonoBehaviour {
    private static CarMaterialHolder instance;
    public static CarMaterialHolder Instance {
        get {
            if (!instance) {
                instance = FindObjectOfType<CarMaterialHolder>();
            }
            return instance;
        }
    }

    public Material[] inGarageMataterials;
    public Material[] inGameMataterials;
    public Material glassInGarage;
    public Material glassInGame;
    public Material matteInGarage;
    public Material matteInGame;
    public Material wheelsInGarage;
    public Material wheelsInGame;

    void Awake() {
        instance = this;
    }
}
