/*
 * Shows a bar made of three renderers, with a cursor that follows the player's depth along the bar
 * while the bar is displayed.
 */
using UnityEngine;

public class BandeElan : MonoBehaviour {
	public MeshRenderer[] bande;
	public Transform cursor;
	public bool isDisplayed = false;
	public Vector3 tmpVec3;

	public void Update()
	{
		if (isDisplayed)
		{
			tmpVec3 = cursor.localPosition;
			// The player's world position is converted into this object's local space, so the
			// cursor's z matches the player, plus 0.05.
			tmpVec3.z = transform.InverseTransformPoint(Player.instance.myTransform.position).z+0.05f;
			cursor.localPosition = tmpVec3;
		}
	}

	public void display(bool _all)
	{
		bande[0].enabled = _all;
		bande[1].enabled = true;
		bande[2].enabled = _all;

		gameObject.SetActive(true);
		cursor.gameObject.SetActive(true);
		isDisplayed = true;
	}
	public void hide()
	{
		for (int i = 0; i < bande.Length; i++)
		{
			bande[i].enabled = false;
		}
		cursor.gameObject.SetActive(false);
		isDisplayed = false;
	}
}
