/*
 * Drives body tilt and bobbing for a CarModel. Init must run first: it records the body's rest
 * tilt and height and creates slot 0 of vals, which the rev methods ease toward a curve value and
 * back. Start, shift and nitro each append a slot filled by its own tween. LateUpdate sums every
 * slot, clamps the sum to tiltMax and writes it as extra X tilt through TiltBody.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CarModelAnimation : MonoBehaviour {

	[Serializable]
	public class DataGroup {
		public AnimationCurve curve;
		public float time;
		public float amplitude;

		public float ValueAt(float progress) {
			return curve.Evaluate(progress) * amplitude;
		}
	}

	public CarModel carModel;

	public DataGroup rev;
	public DataGroup revInteria;
    Tweener revInteriaTween;

	public DataGroup start;
	public DataGroup shift;
	public DataGroup nitro;

	public DataGroup bodyBobbing;

	bool bobbingEnabled = false;
	Tweener bobbingTween;

	Vector3 initialBodyTilt;
	Vector3 currentBodyTilt;
	float initialY;
	float currentY;

	public float tiltMax;

	float lastRpm;
	bool wasRevvingUp;

	List<float> vals = new List<float>();

	public void Init(CarModel carModel) {
		this.vals.Add(0);

		this.carModel = carModel;

		currentBodyTilt = initialBodyTilt = carModel.bodyGroup.localEulerAngles;
		initialY = carModel.bodyGroup.localPosition.y;
	}

	public void SetForRevUp(float rpmProgress) {

		if (!wasRevvingUp && revInteriaTween != null && revInteriaTween.IsActive()){
			revInteriaTween.Kill();
		}

		// Eases slot 0 toward the rev curve by a factor of deltaTime*4, about 0.067 of the gap per
		// frame at 60 fps.
		vals[0] = Mathf.Lerp(vals[0], rev.ValueAt(rpmProgress), Time.deltaTime * 4);
		wasRevvingUp = true;
	}
	public void SetForRevDown(float rpmProgress) {

		if (wasRevvingUp){

			if (revInteriaTween != null && revInteriaTween.IsActive())
			{
				revInteriaTween.Kill();
			}

			// Only the first rev-down after revving starts this tween, which brings slot 0 to 0
			// over revInteria.time shaped by its curve.
			revInteriaTween = DOTween.To(x => vals[0] = x, vals[0], 0, revInteria.time).SetEase(revInteria.curve);
			wasRevvingUp = false;
		}
	}

	public void SetForStart() {
		this.vals.Add(0);
		// Slots are never removed; after the tween ends, the slot keeps ValueAt(1) and stays in
		// the sum.
		int valIndex = this.vals.Count - 1;
		DOTween.To(x => vals[valIndex] = start.ValueAt(x), 0, 1, start.time);
		DOTween.To(x => vals[0] = x, vals[0], 0, rev.time).SetEase(Ease.InOutSine);
	}

	public void SetForNitro() {
		this.vals.Add(0);
		int valIndex = this.vals.Count - 1;
		DOTween.To(x => vals[valIndex] = nitro.ValueAt(x), 0, 1, nitro.time);
	}

	public void SetForShift() {
		this.vals.Add(0);
		int valIndex = this.vals.Count - 1;
		DOTween.To(x => vals[valIndex] = shift.ValueAt(x), 0, 1, shift.time);
	}

	void LateUpdate() {
        
        this.currentBodyTilt.x = this.initialBodyTilt.x + TotalVal();
        this.carModel.TiltBody(this.currentBodyTilt);

	}

	public void EnableBobbing() {
		// The looping bob tween is created once and killed with this object.
		if(!bobbingEnabled) {
			bobbingTween = DOTween.To(x => carModel.MoveBodyTo(initialY + bodyBobbing.ValueAt(x)), 0, 1, bodyBobbing.time).SetLoops(-1, LoopType.Restart);
			bobbingEnabled = true;
		}
	}

	void OnDestroy() {
		if(bobbingTween != null) {
			bobbingTween.Kill();
		}
	}

    float TotalVal(){
        float total = 0;

		for(int i = 0; i < this.vals.Count; i++) {
			total += this.vals[i];
		}
		// For example, tiltMax 5 with slots summing to 7 gives 5, and a sum of -7 gives -5.
		total = Mathf.Clamp(total, -tiltMax, tiltMax);

        return total;
    }


}
