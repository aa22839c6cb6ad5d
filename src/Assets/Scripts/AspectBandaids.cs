/*
 * Adjusts the layout of particular UI objects and cameras for one screen aspect ratio, choosing
 * the adjustment by the GameObject's name, then removes itself. On any other aspect ratio, Awake
 * removes the component without changing anything. Most branches set fixed local positions or
 * scales. The sponsorship and lock branches instead move other objects assigned in the inspector,
 * relative to where they already are. Any object with simpleHeightAdd set is also raised in world
 * space, whether or not its name matched.
 */
using System;
using UnityEngine;

[Serializable]
public class AspectBandaids : MonoBehaviour
{
	public GameObject scaledObjects;

	public GameObject storeBackgroundScale;

	public GameObject storeCash;

	public GameObject leftLock;

	public GameObject rightLock;

	/// <summary>
	/// Added to the world y position when simpleHeightAdd is set, as long as the aspect check has
	/// passed.
	/// </summary>
	private float simpleHeight = 1.85f;

	public bool simpleHeightAdd;

	public virtual void Awake()
	{
		// Rounds the aspect times ten to an integer, so roughly 1.25 to 1.35 passes: 4:3 gives
		// 1.333, then 13.33, then 13, while 16:9 gives 17.78, then 18, and the component is
		// removed.
		int aspectKey = (int)Mathf.Round(Camera.main.aspect * 10);
		if (aspectKey != 13)
		{
			// Destroy(this) removes only this component, so the GameObject and its other
			// components stay as they are.
			UnityEngine.Object.Destroy(this);
			return;
		}
		string name = gameObject.name;
		if (name == "AnimatedButtons02")
		{
			// The buttons are reparented under a new container at the origin. Setting
			// transform.parent keeps their world position, so the 0.875 x squash and the -0.42
			// shift act on the whole group without editing the buttons' own transforms.
			GameObject container = new GameObject("AnimatedButtonContainer");
			container.transform.position = Vector3.zero;
			container.transform.localEulerAngles = Vector3.zero;
			transform.parent = container.transform;
			float scaleX = 0.875f;
			Vector3 localScale = container.transform.localScale;
			localScale.x = scaleX;
			container.transform.localScale = localScale;
			container.transform.position = new Vector3(-0.42f, 0, 0);
		}
		else if (name == "UI-Container")
		{
			transform.localScale = new Vector3(0.85f, 0.85f, 1);
		}
		else if (name == "panel_careerSelect_1(Clone)")
		{
			transform.localScale = transform.localScale * 0.875f;
		}
		else if (name == "Text_LapTime")
		{
			transform.localPosition = new Vector3(11.12066f, -4.952756f, -0.1326008f);
		}
		else if (name == "Label_SelectTrack")
		{
			float trackLabelY = 10.63759f;
			Vector3 localPosition = transform.localPosition;
			localPosition.y = trackLabelY;
			transform.localPosition = localPosition;
		}
		else if (name == "Label_SelectCar")
		{
			float carLabelY = 10.63759f;
			Vector3 localPosition = transform.localPosition;
			localPosition.y = carLabelY;
			transform.localPosition = localPosition;
		}
		else if (name == "Text_Upsell")
		{
			float upsellY = 9.917144f;
			Vector3 localPosition = transform.localPosition;
			localPosition.y = upsellY;
			transform.localPosition = localPosition;
		}
		else if (name == "CreditsCam")
		{
			// Uses the Component.camera shortcut, so this object must carry a Camera. The rect is
			// in normalised viewport units from 0 to 1.
			camera.rect = new Rect(0.12f, 0.2575f, 0.7707707f, 0.47f);
		}
		else if (name == "Label_SelectCup")
		{
			float cupLabelY = 10.55204f;
			Vector3 localPosition = transform.localPosition;
			localPosition.y = cupLabelY;
			transform.localPosition = localPosition;
		}
		else if (name == "Panel-Sponsorship")
		{
			// Needs scaledObjects, storeBackgroundScale and storeCash assigned in the inspector.
			// Both offsets are added to the current positions, so they are meant to run only once.
			float scaledY = scaledObjects.transform.localPosition.y + 1.6f;
			Vector3 scaledPosition = scaledObjects.transform.localPosition;
			scaledPosition.y = scaledY;
			scaledObjects.transform.localPosition = scaledPosition;
			storeBackgroundScale.transform.localScale = new Vector3(1.25f, 1.18f, 1);
			float cashY = storeCash.transform.localPosition.y - 1.8f;
			Vector3 cashPosition = storeCash.transform.localPosition;
			cashPosition.y = cashY;
			storeCash.transform.localPosition = cashPosition;
		}
		else if (name == "Lock_BottomLeft" || name == "Lock_BottomRight")
		{
			// Either lock name moves both assigned locks down by 0.7 from their current local
			// positions.
			float leftLockY = leftLock.transform.localPosition.y - 0.7f;
			Vector3 leftLockPosition = leftLock.transform.localPosition;
			leftLockPosition.y = leftLockY;
			leftLock.transform.localPosition = leftLockPosition;
			float rightLockY = rightLock.transform.localPosition.y - 0.7f;
			Vector3 rightLockPosition = rightLock.transform.localPosition;
			rightLockPosition.y = rightLockY;
			rightLock.transform.localPosition = rightLockPosition;
		}
		// Runs after whichever name branch applied, including when no name matched.
		if (simpleHeightAdd)
		{
			float raisedY = transform.position.y + simpleHeight;
			Vector3 position = transform.position;
			position.y = raisedY;
			transform.position = position;
		}
		// Removing the component after this single pass stops the relative offsets above from
		// being applied again.
		UnityEngine.Object.Destroy(this);
	}
}
