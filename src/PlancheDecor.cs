/*
 * Chooses mountain or snow materials for the decor's side renderers from the stored difficulty and
 * the parent Track's flip state, or hides the decor when LevelManager sets hasShittyPerf.
 */
using UnityEngine;

public class PlancheDecor : MonoBehaviour 
{
	public MeshRenderer rdrLeft;
	public MeshRenderer rdrLeft2;
	public MeshRenderer rdrRight;
	
	public Material matMountain;
	public Material matSnow;
	
	public void Reskin()
	{

		if (LevelManager.instance.hasShittyPerf)
		{
			// Returns right after hiding, so no material is assigned.
			gameObject.SetActive(false);
			return;
		}


		switch(Persistant.iDifficulty)
		{
			case 0:
				// Needs a Track on the parent; without one, GetComponent returns null and this
				// line throws.
				if (transform.parent.GetComponent<Track>().isFlipped)
				{
					rdrLeft.material = matSnow;
					rdrRight.material = matMountain;

					if (rdrLeft2 != null) rdrLeft2.material = matSnow;

				}else
				{
					rdrLeft.material = matMountain;
					rdrRight.material = matSnow;

					if (rdrLeft2 != null) rdrLeft2.material = matMountain;

				}

				break;
			// Mirrors case 0: for the same flip state, each side gets the opposite material.
			case 5:
				if (transform.parent.GetComponent<Track>().isFlipped)
				{
					rdrLeft.material = matMountain;
					rdrRight.material = matSnow;

					if (rdrLeft2 != null) rdrLeft2.material = matMountain;

				}else
				{
					rdrLeft.material = matSnow;
					rdrRight.material = matMountain;

					if (rdrLeft2 != null) rdrLeft2.material = matSnow;

				}
				break;
			// Any other difficulty puts snow on every side.
			default:
				rdrLeft.material = matSnow;
				rdrRight.material = matSnow;
				if (rdrLeft2 != null) rdrLeft2.material = matSnow;
				break;
		}
	}
}
