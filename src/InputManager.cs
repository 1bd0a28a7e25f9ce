/*
 * Turns a press on the current bottle, followed by a drag and release, into a flick. The smoothed
 * drag direction is passed to GameManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputManager : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {
	bool holdingBottle;

	Vector2 inputDelta;
	Vector2 outputDelta;

	AudioSource audio;

	void Awake() {
		audio = GetComponent<AudioSource>();
	}

	void Update() {
		// The tiny factor barely moves outputDelta, but it restarts at zero on each press, so its
		// direction tracks the drag deltas. Only the direction is used.
		outputDelta = Vector2.Lerp(outputDelta, inputDelta, 0.01f * Time.deltaTime);
	}

	public void OnPointerDown(PointerEventData eventData) {
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(eventData.position);

		if(Physics.Raycast(ray, out hit)) {

			if(hit.transform == GameManager.manager.activeBottle.transform) {
				if(!GameManager.manager.active)
					GameManager.manager.StartGame();
				holdingBottle = true;
			}
		}
		

		inputDelta = Vector2.zero;
		outputDelta = Vector2.zero;
	}

	public void OnDrag(PointerEventData eventData) {
		if(holdingBottle) {
			inputDelta = eventData.delta;
		}
	}

	public void OnPointerUp(PointerEventData eventData) {
		if(holdingBottle) {
			// A release without dragging, or while a bottle is still flying, flicks nothing.
			if(eventData.dragging && !GameManager.manager.airborne) {
				GameManager.manager.Flick(outputDelta.normalized);
				audio.Play();
			}
			
			holdingBottle = false;
		}

		inputDelta = Vector2.zero;
		outputDelta = Vector2.zero;
	}
}
