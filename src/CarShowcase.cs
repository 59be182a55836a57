/*
 * Displays one car model in a menu scene and lets the user orbit the camera around it.
 * SetForDealer and SetForCustomize choose the spawn pose and which of two camera pivots is active,
 * recording each camera's resting height. ShowCar spawns the model under spawnPoint, replacing any
 * previous one. The string overload also starts a timed camera move to a per-car distance and
 * height taken from camDistances. Pressed, Dragged and Released change rotationSpeed, which Update
 * integrates into the active pivot's angles with drag and an idle spin. SetActive keeps the object
 * active while any named holder wants it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarShowcase : MonoBehaviour
{
	/// <summary>
	/// Inspector entry pairing a car ID with a camera distance and an added height; Awake copies
	/// these into camDisList.
	/// </summary>
	[System.Serializable]
	public class distToCarID
	{
		public string ID;
		[Range(2, 6)]
		public float distance;
		[Range(0, 2)]
		public float addHight;
	}

	public bool isFocused = false;
	
	[Space(20)]
	public float minCameraXRot = -15f;
	public float maxCameraXRot = 15f;
	public float minCameraYRot = -15f;
	public float maxCameraYRot = 15f;
	public float rotationSpeedFactor = 1f;
	/// <summary>
	/// Multiplied into rotationSpeed once per Update after release, not scaled by deltaTime.
	/// </summary>
	public float rotationDrag = 0.99f;
	public AnimationCurve camMoveAnimation = AnimationCurve.Linear(0f, 0f, 1f, 1f);

	public Transform cameraPivot;

	public Transform cameraPivot2;
	
	[Header("Current Camera ")]
	public Transform currentCameraPivot;
	public Transform currentCameraTransform;

	/// <summary>
	/// When false the yaw angle wraps freely; the z angle is clamped every frame regardless.
	/// </summary>
	public bool yRotClamped;

	private Vector2 lastTouchPosition;

	public Vector2 rotationSpeed;

	private bool isHeld;

	[Space(20)]
	public Transform spawnPoint;

	public Transform debugQuad;

	/// <summary>
	/// Names of callers that currently want the showcase visible; see SetActive.
	/// </summary>
	private List<string> activeHolders = new List<string>();

	[Header("DealerSpawn")]
	public Vector3 dealerSpawnPosition;

	public Vector3 dealerSpawnEulers;

	[Header("CustomizeSpawn")]
	public Vector3 customizeSpawnPosition;

	public Vector3 customizeSpawnEulers;

	private CarModel model;

	[SerializeField]
	private string currentCarId;

	[Header("Camera dist for Car ID ")]
	private IEnumerator camMoveCoroutine;
	/// <summary>
	/// Resting local Y of the current camera, the base that per-car added heights are measured
	/// from.
	/// </summary>
	private float defaultcamHight;
	private Dictionary<Transform, float> restingCamHights = new Dictionary<Transform, float>();
	[Range(0.0f, 5.0f)]
	public float camLerpSpeed;
	public distToCarID[] camDistances;
	/// <summary>
	/// Keyed by car ID; x holds the camera distance and y the added height.
	/// </summary>
	private IDictionary<string, Vector2> camDisList;

	public void SetForDealer()
	{
		spawnPoint.localPosition = dealerSpawnPosition;
		spawnPoint.localEulerAngles = dealerSpawnEulers;

		if (currentCameraPivot)
		{
			currentCameraPivot.gameObject.SetActive(false);
		}

		currentCameraPivot = cameraPivot2;
		currentCameraTransform = currentCameraPivot.GetChild(0);//Select the current camera for the cameraPivot
		currentCameraPivot.gameObject.SetActive(true);

		// Recorded per camera on its first use, before any per-car move, so per-car height offsets
		// are measured from this pivot's own resting camera height.
		restingCamHights.TryAdd(currentCameraTransform, currentCameraTransform.localPosition.y);
		defaultcamHight = restingCamHights[currentCameraTransform];
	}

	public void SetForCustomize()
	{
		spawnPoint.localPosition = customizeSpawnPosition;
		spawnPoint.localEulerAngles = customizeSpawnEulers;

		if (currentCameraPivot)
		{
			currentCameraPivot.gameObject.SetActive(false);
		}

		currentCameraPivot = cameraPivot;
		currentCameraTransform = currentCameraPivot.GetChild(0);//Select the current camera for the cameraPivot
		currentCameraPivot.gameObject.SetActive(true);
		
		restingCamHights.TryAdd(currentCameraTransform, currentCameraTransform.localPosition.y);
		defaultcamHight = restingCamHights[currentCameraTransform];

	}

	public void ShowCar(CarDescriptor descriptor)
	{
		if (!descriptor.IsValid())
		{
			return;
		}
		CarData car = CarManager.Instance.GetCar(descriptor.id);
		if (car == null || string.IsNullOrEmpty(car.modelId))
		{
			return;
		}
		// The descriptor overload keeps the existing model when the car ID is unchanged and only
		// reapplies setup, and it starts no camera move.
		if (currentCarId != car.id)
		{
			ClearModel();
			model = CarModel.Spawn(car.modelId);
			currentCarId = car.id;
		}
		model.Setup(descriptor, false, true);
		model.transform.parent = spawnPoint;
		model.transform.ResetLocal();
		model.SetForMenu();
		model.SetPlate(car.tier);
	}

	public void ShowCar(string carId, int colorId = 0, string decalId = "1")
	{
		// The model is cleared before the lookup, so an unknown ID leaves the showcase empty.
		ClearModel();
		CarData car = CarManager.Instance.GetCar(carId);
		if (car == null || string.IsNullOrEmpty(car.modelId))
		{
			return;
		}

		model = CarModel.Spawn(car.modelId);
		// If spawning fails, currentCarId is cleared so later setters and camera moves see no car.
		if ((bool)model)
		{
			model.Setup(colorId, decalId, false, true);
			model.transform.parent = spawnPoint;
			model.transform.ResetLocal();
			model.SetForMenu();
			model.SetPlate(car.tier);
			model.SetMaterialInGarage(colorId);
			model.SetDecal(decalId);
			currentCarId = carId;
			StartCameraMovement();
		}
		else
		{
			currentCarId = null;
		}
	}

	public void ShowCurrentPlayerCar()
	{
		PlayerCar currentPlayerCar = CarManager.Instance.CurrentPlayerCar;
		if (currentPlayerCar != null)
		{
			ShowCar(currentPlayerCar.carId, currentPlayerCar.currentColorId, currentPlayerCar.GetCurrentDecalId());
			// The decal colour is applied separately because ShowCar takes no decal colour.
			SetCurrentCarDecalColorId(currentPlayerCar.currentDecalColorId);
		}
	}

	public void SetCurrentCarColorIndex(int colorIndex)
	{
		if ((bool)model)
		{
			model.SetColor(CarManager.Instance.GetColor(currentCarId, colorIndex));
		}
	}

	public void SetCurrentCarColorId(int colorId)
	{
		if ((bool)model)
		{
			model.SetMaterialInGarage(colorId);
		}
	}

	public void SetCurrentCarColor(CarColorPreset color)
	{
		if ((bool)model)
		{
			model.SetColor(color);
		}
	}

	public void SetCurrentCarDecalColorId(int colorId)
	{
		if ((bool)model)
		{
			model.SetDecalColor(CarManager.Instance.GetDecalColor(colorId));
		}
	}

	public void SetCurrentCarDecalColor(Color color)
	{
		if ((bool)model)
		{
			model.SetDecalColor(color);
		}
	}

	public void SetCurrentCarDecal(string id)
	{
		if ((bool)model)
		{
			model.SetDecal(id);
		}
	}

	public void SetCurrentCarDecalToDefault()
	{
		if ((bool)model)
		{
			CarDecalData[] decals = CarManager.Instance.GetCar(currentCarId).decals;
			// A car with no decals keeps whatever decal the model already shows.
			if (decals.Length > 0)
			{
				model.SetDecal(decals[0].decalId);
			}
		}
	}

	public void SetCurrentCarPartGroupId(string carId, string id)
	{
		if ((bool)model)
		{
			model.SetExtraPartGroup(id);
		}
	}

	public void ClearModel()
	{
		if ((bool)model)
		{
			UnityEngine.Object.Destroy(model.gameObject);
			model = null;
			currentCarId = null;
			// Runs only when a model was destroyed, freeing assets it alone referenced.
			Resources.UnloadUnusedAssets();
		}
	}

	public void Pressed()
	{
		isHeld = true;
	}

	public void Dragged(Vector2 delta)
	{
		rotationSpeed += delta * rotationSpeedFactor * Time.deltaTime;
	}

	public void Released()
	{
		isHeld = false;
	}

	private void createCamDisList()
	{
		camDisList = new Dictionary<string, Vector2>();
		for (int i = 0; i < camDistances.Length; i++)
		{
			// Dictionary.Add throws on a repeated ID, so each car ID may appear only once in
			// camDistances.
			camDisList.Add(camDistances[i].ID, new Vector2(camDistances[i].distance, camDistances[i].addHight));
		}
	}

	IEnumerator moveCamera(Transform camTransform, Vector2 actPosition, Vector2 targetPosition, AnimationCurve camMoveAnimation)
	{
		// Elapsed seconds are the curve's input, so the move lasts about one second whatever the
		// curve's shape; only local X and Y change.
		float timestamp = 0f;//counter
		do
		{
			camTransform.SetLocalPositionX(Mathf.Lerp(actPosition.x, targetPosition.x, camMoveAnimation.Evaluate(timestamp)));
			camTransform.SetLocalPositionY(Mathf.Lerp(actPosition.y, targetPosition.y, camMoveAnimation.Evaluate(timestamp)));
			timestamp += Time.deltaTime; // add up time while in coroutine
			yield return null;
		} while (timestamp <= 1);
	}

	public void StartCameraMovement()
	{

		Vector2 actPosition, targetPosition;
		// Cars without an entry leave the camera where it is.
		if (camDisList.TryGetValue(currentCarId, out actPosition))//compare if in dictionary
		{
			if (camMoveCoroutine != null)
			{
				StopCoroutine(camMoveCoroutine); //stop coroutine if one is already running before start new one
			}

			if (currentCameraTransform == null)
				return;

			Vector2 camPos = new Vector2(currentCameraTransform.localPosition.x, currentCameraTransform.localPosition.y);
			// The distance is applied as negative X; a distance of 4, an added height of 0.5 and a
			// resting height of 1.2 move the camera to local (-4, 1.7).
			Vector2 targetPos = new Vector2(-actPosition.x, defaultcamHight + actPosition.y);

			gameObject.SetActive(true); //set object active otherwise coroutine is not working

			//lerping between origin and target
			camMoveCoroutine = moveCamera(currentCameraTransform, camPos, targetPos, camMoveAnimation); //move to currentCarId.Vector2
			StartCoroutine(camMoveCoroutine); //save object StartCoroutine
		}

	}

	private void Update()
	{
		// currentCameraPivot must already be assigned, in the inspector or by a SetFor call,
		// before the first Update.
		Vector3 localEulerAngles = currentCameraPivot.localEulerAngles;
		// rotationSpeed.x drives the y angle and rotationSpeed.y drives the z angle.
		localEulerAngles.y += rotationSpeed.x * Time.deltaTime;
		if (yRotClamped == true) { localEulerAngles.y = ClampAngle(localEulerAngles.y, minCameraYRot, maxCameraYRot); }		
		localEulerAngles.z += rotationSpeed.y * Time.deltaTime;
		localEulerAngles.z = ClampAngle(localEulerAngles.z, minCameraXRot, maxCameraXRot);

		currentCameraPivot.localEulerAngles = localEulerAngles;

		// While held, speed is cut to 80% each frame; after release rotationDrag applies and the
		// pivot coasts.
		float drag = (isHeld ? 0.8f : rotationDrag);
		rotationSpeed *= drag;

		// Once released and slow, x speed eases toward 5 by 6% per frame, giving an idle spin;
		// from 0 it becomes 0.3 after one frame, and a small negative speed reverses.
		if (!isHeld && Mathf.Abs(rotationSpeed.x) < 5f)
		{
			rotationSpeed.x = Mathf.Lerp(rotationSpeed.x, 5f, 0.06f);
		}
	}

	private void Awake()
	{
		// camDisList must exist before ShowCar(string) calls StartCameraMovement.
		createCamDisList();
	}

	public void Focus()
	{
		isFocused = true;
	}

	public void Unfocus()
	{
		isFocused = false;
	}

	public Camera GetCurrentCamera()
	{
		// Returns null if the active pivot has no Camera beneath it.
		return this.currentCameraPivot.GetComponentInChildren<Camera>();
	}

	public void ForceSetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	/// <summary>
	/// A repeated name counts once, and removing an absent name is harmless; ForceSetActive
	/// bypasses this list without changing it.
	/// </summary>
	public void SetActive(string holderName, bool active)
	{
		if (active)
		{
			if (!activeHolders.Contains(holderName))
			{
				activeHolders.Add(holderName);
			}
		}
		else
		{
			activeHolders.Remove(holderName);
		}
		gameObject.SetActive(activeHolders.Count > 0);
	}

	/// <summary>
	/// Folds all values to [0,360) so a range crossing zero can be tested; each half flips its
	/// comparison when exactly one of angle and bound lies past 180. With min -15 and max 15, an
	/// angle of 20 returns 15 while 350 stays 350.
	/// </summary>
	private float ClampAngle(float angle, float min, float max)
	{
		angle = Mathf.Repeat(angle, 360);
		min = Mathf.Repeat(min, 360);
		max = Mathf.Repeat(max, 360);
		bool inverse = false;
		float tmin = min;
		float angle2 = angle;
		if (min > 180)
		{
			inverse = !inverse;
			tmin -= 180;
		}
		if (angle > 180)
		{
			inverse = !inverse;
			angle2 -= 180;
		}
		bool result = ((!inverse) ? (angle2 > tmin) : (angle2 < tmin));
		if (!result)
			angle = min;

		inverse = false;
		angle2 = angle;
		float tmax = max;
		if (angle > 180)
		{
			inverse = !inverse;
			angle2 -= 180;
		}
		if (max > 180)
		{
			inverse = !inverse;
			tmax -= 180;
		}

		result = ((!inverse) ? (angle2 < tmax) : (angle2 > tmax));
		if (!result)
			angle = max;

		return angle;
	}

	private string GetTag()
	{
		return string.Concat("[CarShowcase/", base.gameObject.name, "] ");
	}
}
