/*
 * Renders still preview images of cars into render textures, one queued request at a time.
 * Generate appends a request, and Refresh starts the MainLoop coroutine only when nothing is
 * generating. The loop takes the head of the list and runs the per-request coroutine, which spawns
 * the model under the spawn point and renders the camera into a fresh texture. It then invokes the
 * callback, destroys the model and drops the request. CancelGenerating removes a queued request;
 * if that request is the one in progress, it first stops all coroutines and releases its texture.
 * The model and currRequest fields are shared between the loop and this cleanup path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarPreviewGenerator : MonoBehaviour
{
	[Serializable]
	public class PreviewRequest
	{
		public CarDescriptor descriptor;

		public RenderTexture renderTexture;

		public Action<RenderTexture> completionCallback;
	}

	[SerializeField]
	private Camera cam;

	[SerializeField]
	private Transform spawnPoint;

	private GameObject model;

	public int rtSizeX;

	public int rtSizeY;

	private PreviewRequest currRequest;

	[SerializeField]
	[ReadOnly]
	private bool isGenerating;

	[SerializeField]
	[ReadOnly]
	private List<PreviewRequest> requests = new List<PreviewRequest>();

	public void Generate(CarDescriptor carDescriptor, Action<RenderTexture> completionCallback)
	{
		// StartCoroutine needs an active GameObject, so Generate activates it before queueing.
		if (!base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(true);
		}
		PreviewRequest item = new PreviewRequest
		{
			descriptor = carDescriptor,
			completionCallback = completionCallback
		};
		requests.Add(item);
		Refresh();
	}

	public void CancelGenerating(CarDescriptor carDescriptor)
	{
		// Only the first matching request is removed; duplicates for the same descriptor stay
		// queued.
		PreviewRequest previewRequest = requests.Find((PreviewRequest r) => r.descriptor == carDescriptor);
		if (previewRequest != null)
		{
			if (currRequest == previewRequest)
			{
				// StopGenerating clears isGenerating, so the Refresh below restarts the loop for
				// any requests still queued.
				StopGenerating();
			}
			requests.Remove(previewRequest);
			Refresh();
		}
	}

	private IEnumerator MainLoop()
	{
		while (requests.Count > 0)
		{
			isGenerating = true;
			currRequest = requests[0];
			// Waits for the nested coroutine, which spans two frames, before the callback reads
			// the texture.
			yield return StartCoroutine(Generate(currRequest));
			if (currRequest.completionCallback != null)
			{
				currRequest.completionCallback(currRequest.renderTexture);
			}
			if (model)
			{
				UnityEngine.Object.Destroy(model);
			}
			requests.Remove(currRequest);
			yield return null;
			currRequest = null;
		}
		isGenerating = false;
	}

	private IEnumerator Generate(PreviewRequest req)
	{
		CarData car = CarManager.Instance.GetCar(req.descriptor.id);
		CarModel model = CarModel.Spawn(car.modelId);
		this.model = model.gameObject;

		model.Setup(req.descriptor, false, true);
		model.SetForMenu();
		model.ForceFlaresVisible();
		model.transform.parent = spawnPoint;
		model.transform.ResetLocal();
		yield return null;
		req.renderTexture = CreateNewRenderTexture();
		// The camera targets the texture only for this one manual Render and is detached a frame
		// later.
		cam.targetTexture = req.renderTexture;
		cam.Render();
		yield return null;
		cam.targetTexture = null;
	}

	public void Refresh()
	{
		if (!isGenerating && requests.Count > 0)
		{
			StartGenerating();
		}
	}

	private void StartGenerating()
	{
		StartCoroutine(MainLoop());
	}

	private void StopGenerating()
	{
		StopAllCoroutines();
		CleanupStaleData();
		isGenerating = false;
	}

	private void CleanupStaleData()
	{
		// An interrupted request gets its texture released and its callback is never called.
		if (currRequest != null && (bool)currRequest.renderTexture)
		{
			currRequest.renderTexture.Release();
			currRequest.renderTexture.DiscardContents();
		}
		if ((bool)model)
		{
			UnityEngine.Object.Destroy(model);
		}
	}

	private RenderTexture CreateNewRenderTexture()
	{
		// Each request gets its own texture with a 16-bit depth buffer; after completion the
		// generator never releases it, so the callback's receiver holds it.
		RenderTexture renderTexture = new RenderTexture(rtSizeX, rtSizeY, 16);
		return renderTexture;
	}

	private string GetTag()
	{
		return "[CarPreviewGenerator] ";
	}
}
