/*
 * Builds and drives the visual car model. The static Spawn loads the model prefab. A Setup
 * overload then applies color, decal, part group, body animations and nitro flames.
 * SetMaterialInGarage or SetMaterialsInGame, together with SetForMenu or SetForRace, switch the
 * car between its garage and race looks. Body, matte, glass and wheel renderers are read from four
 * renderer arrays, and most color and decal calls write to per-renderer material instances. While
 * racing, Update scrolls the environment reflection at the speed given to SetEnvSpeed, and tilt
 * and bobbing go through a CarModelAnimation child that calls back TiltBody and MoveBodyTo.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CarModel : MonoBehaviour {

	[Header("Editor Only References")]	
	public GameObject bodyGroupParrent;
	public GameObject mattegroupParrent;
	public GameObject glassGroupParrent;
	public GameObject wheelGroupParrent;

    const string prefabPath = "Prefabs/";
    const string NitroPrefabPath = "NitroFlame";

    [Header("Renderers Arrays")]
    public Renderer[] colorableRenderers;
	public Renderer[] matteRenderers;
	public Renderer[] glassRenderers;
	public Renderer[] wheelRenderers;
    
    [Space(10)]
    public Transform frontWheelR;
    public Transform frontWheelL;
    public Transform backWheels;
    public Transform bodyGroup;

	public GameObject interior;
	public GameObject glass;
	/// <summary>
	/// Degrees each wheel turns about its local X axis per RotateWheels call; the same value sets
	/// the blur rim alpha.
	/// </summary>
	public float wheelRotation = 0;

	public Vector3 bodyTilt;

	public Renderer blurRimR;
	public Renderer blurRimB;
	private Material blurMaterial;

	public Transform frontWheelGroupR;
	public Transform frontWheelGroupL;

	public CarModelAnimation animData;

	/// <summary>
	/// When set, color, decal and flash calls write to this one material instead of the body
	/// renderers, and Update drives its reflection.
	/// </summary>
	private Material envMaterial;
	private float envSpeed = 0;
	private float envTimer = 0;

	private Material envCarWindowMaterial;

	/// <summary>
	/// Time.time before which Flash ignores new requests.
	/// </summary>
	private float flashEnd;

	/// <summary>
	/// Any value of zero or below counts as unset, and GetLength then measures the body mesh.
	/// </summary>
	public float length = -1;
	/// <summary>
	/// Set by SetForRace and cleared by SetForMenu; gates the reflection animation in Update and
	/// the part-group flames in SetExtraPartGroup.
	/// </summary>
	private bool isRace = false;

	
	public Renderer[] flares;

	public Transform driver;

	public Renderer licenseRenderer;

	private float baseEnvPower;

	public Renderer flareR;
	public float flareGameRotationR;
	public Renderer flareL;
	public float flareGameRotationL;


	public GameObject[] nitroEffectSlots;
    List<ParticleSystem> nitroEffects = new List<ParticleSystem>(); // would be better to find the nitro flame slots in the parts group, however since we preload the parts data we can't do that since the objects aren't instantiated yet

	public Transform currentPartGroup;

	/// <summary>
	/// When true, SetDecal returns at once, so the authored decal and its color stay untouched.
	/// </summary>
	public bool unchangeableDecal;

	public GameObject shadowInGame;
	public GameObject shadowInGarage;

    // Wheel permanent material
    private Material wheelMaterial;
    
    // identifiers
    private string carId;
    private string modelId;

	public void setCarRenderers(){
		// Each array includes any renderer on the parent itself as well as on its children;
		// running this again replaces the arrays rather than appending.
		colorableRenderers = bodyGroupParrent.GetComponentsInChildren<Renderer>();
		matteRenderers = mattegroupParrent.GetComponentsInChildren<Renderer>();
		wheelRenderers = wheelGroupParrent.GetComponentsInChildren<Renderer>();
		glassRenderers = glassGroupParrent.GetComponentsInChildren<Renderer>();
	}

    /// <summary>
    /// Unity calls this before the component's first Update, after any Setup calls made right after
    /// spawning, so these steps tune whatever materials those calls assigned.
    /// </summary>
    void Start(){
        SetupBlurMats();
        SetupWheelMats();
        SetupMatteMats();
    }

    // Setup and use methods

    public static CarModel Spawn(string modelId){
        CarModel model = null;
        // Any exception while spawning the requested prefab falls back to the Car_49 prefab.
        try {
            model = CreationHelper.Spawn<CarModel>(prefabPath + modelId);
        } catch {
            model = CreationHelper.Spawn<CarModel>(prefabPath + "Car_49");
        }
        // The requested id is kept even after the fallback, so the AO texture path and the part
        // group lookup still use it.
        model.modelId = modelId;
		return model;
	}

    /// <summary>
    /// Leaves color and decal as authored in the prefab; only adds animations, flare materials and
    /// the model's own nitro flames.
    /// </summary>
    public void Setup(){

		SetupAnims();
        DisconnectFlares();
        CreateNitroParticle();

	}

    /// <summary>
    /// Unlike the int overload, writes the preset's colors into the current materials rather than
    /// replacing them.
    /// </summary>
    public void Setup(CarColorPreset colorPreset, string decalId, bool withAnims = false){
        SetColor(colorPreset);
        SetDecal(decalId);

        if (withAnims){
            SetupAnims();
        }

        DisconnectFlares();
        CreateNitroParticle();
    }

    public void Setup(int colorPreset, string decalId, bool withAnims = false, bool isPlayer = true){

        SetColor(colorPreset, isPlayer);
		SetDecal(decalId);
		
		if(withAnims){
			SetupAnims();
		}

        DisconnectFlares();
        CreateNitroParticle();
    }

    /// <summary>
    /// This overload does not call CreateNitroParticle; nitro effects come from SetExtraPartGroup,
    /// and only while isRace is set, so a non-race setup ends with no nitro effects.
    /// </summary>
    public void Setup(CarDescriptor descriptor, bool withAnims = false, bool isPlayer = true){
		if(withAnims){
			SetupAnims();
		}

        DisconnectFlares();
		
        // Color and decal come after DisconnectFlares here, and SetDecalColor follows SetDecal so
        // the descriptor's decal color overrides the player decal color that SetDecal applies.
        SetColor(descriptor.colorId, isPlayer);
		SetDecal(descriptor.decalId);
		SetDecalColor(descriptor.decalColorId);

		SetExtraPartGroup(descriptor.partGroupId);
    }

    /// <summary>
    /// Destroys previously spawned particles, so calling it twice leaves one set of flames under
    /// the slots.
    /// </summary>
    private void CreateNitroParticle(){
		foreach (ParticleSystem p in nitroEffects){
			Destroy(p.gameObject);
		}
		nitroEffects.Clear();

        // One flame per model slot, spawned at the slot's origin with identity local rotation so
        // it points along the slot.
        for (int i = 0; i < nitroEffectSlots.Length; i++){
            Transform nitroEffectParent = nitroEffectSlots[i].transform;
            ParticleSystem nitroEffect = CreationHelper.SpawnLocal<ParticleSystem>(NitroPrefabPath, nitroEffectParent, Vector3.zero);
            nitroEffect.transform.localRotation = Quaternion.identity;
            nitroEffects.Add(nitroEffect);
        }
    }

    void SetupBlurMats(){
		// The right rim's material instance is shared with the other blur rim, so one alpha set in
		// RotateWheels fades both; it starts fully transparent.
		if(blurRimR) {
			blurMaterial = blurRimR.material;
			blurMaterial.SetAlpha(0);
			if(blurRimB){
				blurRimB.material = blurMaterial;
			}
		}

		if(blurMaterial) {
			SetShaderAtributes(blurMaterial); 
		}
	}

    void SetupWheelMats(){
        if (wheelRenderers.Length > 0){
        
            // A copy of the first wheel's material goes to every non-null wheel renderer, so
            // shader attributes set once reach all wheels; an empty array leaves the wheels alone.
            wheelMaterial = new Material(wheelRenderers[0].material);
            
            for (int i = 0; i < wheelRenderers.Length; i++)
                if(wheelRenderers[i] != null)
                    wheelRenderers[i].material = wheelMaterial;

            SetShaderAtributes(wheelMaterial);
        }
    }

    void SetupMatteMats(){
        // Null slots are skipped; each matte renderer keeps its own material and only gets the
        // global shader attributes.
        if (matteRenderers.Length > 0){
            for (int i = 0; i < matteRenderers.Length; i++)
                if(matteRenderers[i] != null)
                    SetShaderAtributes(matteRenderers[i].material);
        }
    }

    public void SetMaterialInGarage (int colorId){
        if (colorId > CarMaterialHolder.Instance.inGarageMataterials.Length - 1)
            colorId = 0;

        for (int i = 0; i < colorableRenderers.Length; i++){
            // Each body renderer gets its own copy of the garage paint, then the AO map is loaded
            // by model id, e.g. modelId Car_12 reads AO/tex_Car_12_body_ao.
            colorableRenderers[i].material = (Material)Instantiate(CarMaterialHolder.Instance.inGarageMataterials[colorId]);
			colorableRenderers[i].material.SetTexture("_AO_Tex",Resources.Load("AO/tex_" + modelId + "_body_ao") as Texture);
		}
			
		foreach(Renderer r in glassRenderers){
			r.material = CarMaterialHolder.Instance.glassInGarage;
		}
		foreach(Renderer r in matteRenderers) {
			// Matte parts keep their materials and only swap the lighting and reflection textures
			// from the garage matte template.
			r.material.SetTexture("_IBL", CarMaterialHolder.Instance.matteInGarage.GetTexture("_IBL"));
			r.material.SetTexture("_Reflection", CarMaterialHolder.Instance.matteInGarage.GetTexture("_Reflection"));
		}
		foreach(Renderer r in wheelRenderers){
			r.material = CarMaterialHolder.Instance.wheelsInGarage;
		}

		// Garage shadow on, race shadow off; the interior is hidden in both modes.
		SetShadows (false);

		if(interior) {
			interior.SetActive(false);
		}
		
    }
    
    public void SetMaterialsInGame (bool isPlayer = false){
		
        foreach(Renderer r in glassRenderers) {
            r.material = CarMaterialHolder.Instance.glassInGame;
        }
		foreach(Renderer r in matteRenderers) {
			r.material.SetTexture("_IBL", CarMaterialHolder.Instance.matteInGame.GetTexture("_IBL"));
			r.material.SetTexture("_Reflection", CarMaterialHolder.Instance.matteInGame.GetTexture("_Reflection"));
		}
		foreach(Renderer r in wheelRenderers){
			r.material = CarMaterialHolder.Instance.wheelsInGame;
			
			// Reading r.material after assigning the shared material gives this renderer its own
			// copy, so the +40 queue shift for non-player cars leaves the holder's material
			// unchanged.
			if (!isPlayer)
				r.material.renderQueue += 40;
		}

		SetShadows (true);

		if(interior) {
			interior.SetActive(false);
		}
		
    }


    public void SetColor(int colorId, bool isPlayer){

        // An id past the end of the garage material array falls back to 0.
        if (colorId > CarMaterialHolder.Instance.inGarageMataterials.Length - 1)
            colorId = 0;

		// With envMaterial set, only that reference is swapped and no renderer material changes.
		if(envMaterial) {
			envMaterial = (Material)CarMaterialHolder.Instance.inGarageMataterials[colorId];
		}
		else {
	        for (int i = 0; i < colorableRenderers.Length; i++){
				// Stops at the first null slot, so renderers after it keep their old material.
				if(colorableRenderers[i] == null) {
					break;
				}
	            colorableRenderers[i].material = (Material)Instantiate(CarMaterialHolder.Instance.inGameMataterials[colorId]);
				colorableRenderers[i].material.SetTexture("_AO_Tex",Resources.Load("AO/tex_" + modelId + "_body_ao") as Texture);
				if (!isPlayer)
	                colorableRenderers[i].material.renderQueue += 40;
	        }
		}

        // Every renderer under the glass object, not just glassRenderers, gets the in-game glass
        // material.
        foreach (Renderer r in glass.transform.GetComponentsInChildren<Renderer>()){
			if(r == null) {
				break;
			}
			r.material = CarMaterialHolder.Instance.glassInGame;
        }
    }

	public void SetColor(CarColorPreset colorPreset){
		if(envMaterial) {
			SetColor(envMaterial, colorPreset);
		}
		else {
			for (int i = 0; i < colorableRenderers.Length; i++){
	            SetColor(colorableRenderers[i].material, colorPreset);
	        }
		}
    }

    void SetColor(Material mat, CarColorPreset colorPreset) {
        mat.SetColor("_Color0", colorPreset.bodyColor);
		// Shaders without a spec color property get only the body color.
		if(mat.HasProperty("_Color1")) {
        	mat.SetColor("_Color1", colorPreset.specColor);
		}
    }

    public void SetDecalColor(int colorId){
		SetDecalColor(CarManager.Instance.GetDecalColor(colorId));
    }

	public void SetDecalColor(Color color){
		if(envMaterial) {
			SetDecalColor(envMaterial, color);
		}
		else {
			for (int i = 0; i < colorableRenderers.Length; i++){
	            SetDecalColor(colorableRenderers[i].material, color);
	        }
		}
    }

    void SetDecalColor(Material mat, Color color) {
		if(mat.HasProperty("_DecalColor")) {
        	mat.SetColor("_DecalColor", color);
		}
    }

    public void SetDecal(string decalId){
		if(unchangeableDecal) {
			return;
		}

		Texture2D tex = null; // default texture is Null because some decals don't define a texture
		DecalData fetchedDecal = CarManager.Instance.GetDecal(decalId);
		// An unknown decal id gives a null texture, which clears the decal.
		if(fetchedDecal != null) {
			tex = fetchedDecal.GetTexture();
		}

		if(envMaterial) {
			SetDecal(envMaterial, tex);
		}
		else {
			foreach(Renderer r in colorableRenderers) {
				SetDecal(r.material, tex);
			}
		}

		// Whenever a player car exists, its decal color is applied to this model too; callers
		// wanting another color must call SetDecalColor afterwards, as the descriptor Setup does.
		if( CarManager.Instance.CurrentPlayerCar != null )
				SetDecalColor(CarManager.Instance.CurrentPlayerCar.currentDecalColorId);

    }

	void SetDecal(Material mat, Texture2D tex) {
		if(mat.HasProperty("_DecalTex")){
			mat.SetTexture("_DecalTex", tex);
		}
	}

	void SetShadows(bool isInGame){

		if (isInGame){
			shadowInGame.SetActive(true);
			shadowInGarage.SetActive(false);
		}else{
			shadowInGame.SetActive(false);
			shadowInGarage.SetActive(true);
		}

	}

	public void SetForRace(int tier){
		
		if (interior)
			interior.gameObject.SetActive (false);

        // The window material instance is cached so Update can animate its reflection during the
        // race.
        if (glass)
			envCarWindowMaterial = glass.GetComponentInChildren<Renderer> ().material;

        if (flareR != null)
            flareR.transform.SetLocalEulerY(flareGameRotationR);
        if (flareL != null)
            flareL.transform.SetLocalEulerY(flareGameRotationL);


        EnableDriver();

        // True when Device.IsHardwareDecent returns false; then every flare renderer and every
        // direct child named flare is turned off, otherwise only flares other than flareR and
        // flareL are disabled.
        bool isHardwareReasonable = !Device.IsHardwareDecent();
		foreach(Renderer r in flares) {
            if (isHardwareReasonable || (r != flareR && r != flareL)) {
                r.enabled = false;
            }
		}

        if (isHardwareReasonable)
        {
            // Iterating a Transform visits direct children only, so deeper objects named flare
            // stay active.
            foreach (Transform t in this.transform)
            {
                if (t.name == "flare")
                {
                    t.gameObject.SetActive(false);
                }
            }
        }



        // Must come before SetExtraPartGroup for the part group's own nitro flames to be spawned.
        isRace = true;
	}

	public void SetForMenu(){
        // Front wheels are turned 15 degrees for the showroom pose.
        this.frontWheelGroupL.SetLocalEulerY(15);
        this.frontWheelGroupR.SetLocalEulerY(15);

		if(driver) {
			driver.gameObject.SetActive(false);
		}

		foreach(Renderer r in colorableRenderers) {
			if(r != null) {
				SetShaderAtributes(r.material);
			}
		}

		isRace = false;
	}

    void SetShaderAtributes(Material mat){

		ShaderGlobalAttributes atts = ShaderGlobalAttributes.instance;

		// With no ShaderGlobalAttributes instance, materials keep their current values.
		if(!atts) {
			return;
		}

        // Each property is set only when the shader declares it, so one call serves body, matte,
        // wheel and blur materials.
        if (mat.HasProperty(atts.SceneMatteBrightness))
            mat.SetFloat (atts.SceneMatteBrightness,atts.attribute1);

        if (mat.HasProperty(atts.FakeAO))
            mat.SetFloat (atts.FakeAO,atts.attribute2);

        if (mat.HasProperty(atts.RimColor))
            mat.SetColor (atts.RimColor,atts.color1);
    }

	public void SetExtraPartGroup(string id){
		// Unity destroys the object at the end of the frame, so IsChildOf still finds the old
		// group's flames and drops them from the list before they vanish.
		if(currentPartGroup) { // destroy the previous one
			Destroy(currentPartGroup.gameObject);
			nitroEffects.RemoveAll(p => p.transform.IsChildOf(currentPartGroup));
		}
		if(string.IsNullOrEmpty(id)) { // empty id means 'none'
			return;
		}
		// The lookup is keyed by both model and part group id; a null result leaves the car with
		// no part group.
		CarPartGroupData data = CarManager.Instance.GetPartGroupForModel(modelId, id);

        if (data != null)
        {
            // Parented to bodyGroup and reset to its local origin so the parts tilt and bob with
            // the body.
            currentPartGroup = CreationHelper.SpawnLocal<Transform>("PartGroups/" + data.path, bodyGroup);
			currentPartGroup.ResetLocal();

            if (isRace){

                if (currentPartGroup) { // the part groups come with nitro slots already configured, we just need to copy their transform
                    CarModelPartGroup carPartGroup = currentPartGroup.GetComponent<CarModelPartGroup>();
                        
                    if (carPartGroup) {

						// An earlier part group's flames left the list with it, so any left here
						// are the model's own, which the part group's flames replace.
						if (nitroEffectSlots.Length > 0)
						{
							//Destroy Existing Effects
							for (int i = 0; i < nitroEffects.Count; i++)
							{
								Destroy(nitroEffects[i].gameObject);
							}
							nitroEffects.Clear();
						}
                        for (int i = 0; i < carPartGroup.nitroEffectSlots.Length; i++){
                            
                            Transform nitroEffectParent = carPartGroup.nitroEffectSlots[i].transform; //effect Transform
                            ParticleSystem nitroEffect = CreationHelper.SpawnLocal<ParticleSystem>(NitroPrefabPath, nitroEffectParent, Vector3.zero);
                            nitroEffect.transform.localRotation = Quaternion.identity;
                            nitroEffects.Add(nitroEffect);
                        }
                    }
                }
            }
        }
    }

	public void EnableDriver() {
		if(driver) {
			driver.gameObject.SetActive(true);
		}
	}

	public void SetPlate(int tier) {
		if(licenseRenderer) {
			// Each tier moves the plate texture down by 0.2: tier 1 gives offset 0, tier 3 gives
			// -0.4.
			licenseRenderer.material.mainTextureOffset = new Vector2(0, -(tier - 1) * 0.2f);
		}
	}

	void SetupAnims() {
        // Each call spawns a new animation object and replaces animData with it.
        animData = CreationHelper.SpawnLocal<CarModelAnimation>("Prefabs/ModelAnimData", this.transform);
        if (animData) {
			animData.Init(this);
		}
	}

	public float GetLength () {
		if(length > 0) {
			return length;
		}
		if(colorableRenderers.Length > 0) {
			// Z extent of the first body mesh's local bounds; with no body renderers the default
			// is 4.
			return colorableRenderers[0].GetComponent<MeshFilter>().sharedMesh.bounds.size.z;
		}
		
		return 4.0f;
	}

	/// <summary>
	/// Tweens body, spec and decal colours to white over 0.2 s and back over the next 0.2 s.
	/// A flash asked for while one runs is skipped, so no flash reads and restores whitened colours.
	/// </summary>
	void Flash() {
		float t1 = 0.2f;
		float t2 = 0.2f;
		if(Time.time < flashEnd) {
			return;
		}
		flashEnd = Time.time + t1 + t2;

		if(envMaterial) {

			Material m = envMaterial;
			// Current colors are read before the tweens start, so the delayed return tweens
			// restore them.
			Color c1 = m.GetColor("_Color0");
			m.DOColor(Color.white, "_Color0", t1);
            m.DOColor(c1, "_Color0", t2).SetDelay(t1);
            
			Color c2 = m.GetColor("_Color1");
            m.DOColor(Color.white, "_Color1", t1);
            m.DOColor(c2, "_Color1", t2).SetDelay(t1);
            
			Color c3 = m.GetColor("_DecalColor");
            m.DOColor(Color.white, "_DecalColor", t1);
            m.DOColor(c3, "_DecalColor", t2).SetDelay(t1);
		}
		else {
			for(int i = 0; i < colorableRenderers.Length; i++){
				Material m = colorableRenderers[i].material;
				
				Color c1 = m.GetColor("_Color0");
		        m.DOColor(Color.white, "_Color0", t1);
		        m.DOColor(c1, "_Color0", t2).SetDelay(t1);

				Color c2 = m.GetColor("_Color1");
				m.DOColor(Color.white, "_Color1", t1);
                m.DOColor(c2, "_Color1", t2).SetDelay(t1);
                
				
				Color c3 = m.GetColor("_DecalColor");
				m.DOColor(Color.white, "_DecalColor", t1);
				m.DOColor(c3, "_DecalColor", t2).SetDelay(t1);

		    }
		}
    } 


    // Update is called once per frame
    void Update () {
		
        if (isRace){
	        // envTimer runs negative at envSpeed per second and drives both the reflection
	        // rotation and the scroll offset.
	        this.envTimer += Time.deltaTime * -this.envSpeed;
	
	        // The reflection turns 5 degrees about X per unit of envTimer, e.g. envSpeed 20 held
	        // for 1 s gives envTimer -20 and a -100 degree turn.
	        Quaternion rotation = Quaternion.Euler (this.envTimer * 5.0f, 180f, 0f);
	        Matrix4x4 matrix = new Matrix4x4();
	        matrix.SetTRS (Vector3.zero, rotation, new Vector3(1, 1, 1));
	
	        // Side strength grows linearly to full at 50: envSpeed 25 gives half of baseEnvPower,
	        // and anything from 50 up gives all of it.
	        float sidePow = Mathf.Clamp01 (this.envSpeed / 50) * baseEnvPower; //recalibrate to 50 mps

			if(envMaterial) {
				envMaterial.SetMatrix ("_Rotation", matrix);
	            envMaterial.SetFloat ("_EnvTimer",-this.envTimer/10);
				envMaterial.SetFloat ("_EnvSidePow",sidePow);
			}

	
	        if (this.envCarWindowMaterial) {
				envCarWindowMaterial.SetMatrix ("_Rotation", matrix);
	            envCarWindowMaterial.SetFloat ("_EnvTimer", -this.envTimer/10);
				envCarWindowMaterial.SetFloat ("_EnvSidePow",sidePow);
	        }
        }
    }

    void TiltBody(){
        this.bodyGroup.localEulerAngles = bodyTilt;
    }

    public void TiltBody(Vector3 tilt){
        this.bodyGroup.localEulerAngles = tilt;
    }

    public void MoveBodyTo (float y){
        this.bodyGroup.SetLocalPositionY(y);
    }

	public void RotateWheels(float rotationSpeed, bool wheelspin) {
        // Wheelspin ignores rotationSpeed and turns 2777 degrees per second, about 46 degrees per
        // frame at 60 fps.
        wheelRotation = wheelspin ? 2777f * Time.deltaTime : rotationSpeed;
		RotateWheels();

        if (blurMaterial) {
            // Alpha follows wheelRotation capped at 70, so the blur reaches at most 0.7; 35
            // degrees per call gives 0.35, and negative rotation gives 0.
            blurMaterial.SetAlpha(Mathf.Clamp(wheelRotation, 0, 70) / 100);
		}
    }

    private void RotateWheels() {
        this.frontWheelL.Rotate(wheelRotation, 0, 0, Space.Self);
        this.frontWheelR.Rotate(wheelRotation, 0, 0, Space.Self);
        this.backWheels .Rotate(wheelRotation, 0, 0, Space.Self);
    }

    public void SetEnvSpeed(float envSpeed){
        this.envSpeed = envSpeed;
    }

	public void AnimateForRevUp(float rpmProgress) {
		if(animData) {
			animData.SetForRevUp(rpmProgress);
		}
	}
	public void AnimateForRevDown(float rpmProgress) {
		if(animData) {
			animData.SetForRevDown(rpmProgress);
		}
	}
	public void AnimateForStart() {

		if(animData) {
			animData.SetForStart();
			animData.EnableBobbing();
		}
	}
	public void AnimateForGearShift() {
		if(animData) {
			animData.SetForShift();
		}
	}

    /// <summary>
    /// Starts the tilt kick and color flash before playing every flame in the list.
    /// </summary>
    public void EnableNitro(){
		AnimateForNitro();
        foreach (ParticleSystem p in nitroEffects){
			p.Play();
        }
    }

    public void DisableNitro(){
        foreach (ParticleSystem p in nitroEffects){
            p.Stop();
        }
    }

    void AnimateForNitro(){
        if (animData){
            animData.SetForNitro();
        }
        Flash();
    }

	public void EnableBodyBobbing() {
		if(animData) {
			animData.EnableBobbing();
		}
	}

	public void DisconnectFlares() {
		foreach(Renderer r in flares) {
			if(r != null) {
				// Reading r.material gives each flare its own material instance, which the name
				// suffix marks.
				r.material.name += "DC"; // let's see you change the material now!
			}
		}
	}

    public void ForceFlaresVisible() {
        CarFlare[] CFlare;
        // Includes nested flares but, by default, skips inactive ones.
        CFlare = GetComponentsInChildren<CarFlare>();
        foreach (CarFlare item in CFlare)
        {
            item.ForceVisible();
        }
    }


	private string GetTag() {
		return "[CarModel/" + this.name + "] ";
	}

}
