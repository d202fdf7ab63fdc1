/*
 * Shows a chooser of up to three figure buttons and turns the click into the figure the player
 * will perform. Show stores whether this is a jump or a recovery, flags the player as in a
 * sequence and calls InitButtons, which rolls iFigureNoob and iFigureFlip and sets the button
 * pictures by Persistant.iDifficulty. A click goes through clicButton, which walks the same jump
 * flag, difficulty and rolls to write refFigureType and refFigureRotation on Player, then calls
 * checkQTEElan. The two tables must stay in step, because each picture index stands for one
 * figure, such as images[5] for Droit and images[6] for BackFlip.
 */
using UnityEngine;

public class PanelChooseType : Singleton<PanelChooseType>
{
	/// <summary>
	/// Four slots: 0..2 carry most choices, while 3 only appears for a recovery at difficulty 0..2.
	/// </summary>
	public UIButton[] buttons;
	/// <summary>
	/// Indexed 0..6 by InitButtons, and each index matches a figure in clicButton: 5 Droit, 2
	/// Ecart, 1 Dafty, 0 a rotation or Retablissement, 6 BackFlip, 3 FrontFlip, and 4 the button
	/// that rolls Cork, Rodeo and others.
	/// </summary>
	public Texture[] images;
	/// <summary>
	/// Picks between the jump table and the recovery table in both InitButtons and clicButton.
	/// </summary>
	public bool isJump;

	/// <summary>
	/// Rolled in InitButtons and read again in clicButton, so the first button picks the same
	/// figure among Droit, Ecart and Dafty that its picture showed.
	/// </summary>
	public int iFigureNoob;
	/// <summary>
	/// Used the same way for the flip slot: 0 means BackFlip and 1 means FrontFlip, in both the
	/// picture and the choice.
	/// </summary>
	public int iFigureFlip;

	// Use this for initialization
	public void Start ()
    {
		// The panel starts hidden and only appears through Show.
		gameObject.SetActive(false);	
	}

	public void Show(bool _jump)
	{
		isJump = _jump;
		// Set before the buttons are built, and Hide is the only code here that clears it.
		Player.instance.isInSequence = true;
		gameObject.SetActive(true);

		// Runs after isJump is stored, because the button layout depends on it.
		InitButtons();
	}

	public void Hide()
	{
		Player.instance.isInSequence = false;
		gameObject.SetActive(false);
	}


	private void InitButtons()
	{
		// All four buttons are hidden first, so a layout from an earlier Show never leaves an
		// extra button visible. A difficulty outside 0..5 leaves them all hidden.
		buttons[0].gameObject.SetActive(false);
		buttons[1].gameObject.SetActive(false);
		buttons[2].gameObject.SetActive(false);
		buttons[3].gameObject.SetActive(false);

		// Both rolls happen on every Show, even for layouts that do not use them. The switches
		// below handle the values 0..2 and 0..1.
		iFigureNoob = RandomGenerator.getRandomRange(0, 3);
		iFigureFlip = RandomGenerator.getRandomRange(0, 2);

		if (isJump)
		{
			// Jump table: difficulty 0 offers the three basic figures side by side. Difficulties 1
			// to 3 show one rolled basic figure plus a rotation and, from 2, a flip. Difficulties
			// 4 and 5 drop the basic figure for a rotation, a rolled flip and images[4].
			switch (Persistant.iDifficulty)
			{
			case 0:
				buttons[0].gameObject.SetActive(true);
				buttons[0].GetComponent<UITexture>().mainTexture = images[5];
				buttons[1].gameObject.SetActive(true);
				buttons[1].GetComponent<UITexture>().mainTexture = images[2];
				buttons[2].gameObject.SetActive(true);
				buttons[2].GetComponent<UITexture>().mainTexture = images[1];
				break;
				
			case 1:
				buttons[0].gameObject.SetActive(true);
				switch (iFigureNoob)
				{
				case 0:
					buttons[0].GetComponent<UITexture>().mainTexture = images[5];
					break;	
				case 1:
					buttons[0].GetComponent<UITexture>().mainTexture = images[2];
					break;	
				case 2:
					buttons[0].GetComponent<UITexture>().mainTexture = images[1];
					break;	
				}
				buttons[1].gameObject.SetActive(true);
				// On a click, images[0] here becomes Rotation_180, with no rotation amount.
				buttons[1].GetComponent<UITexture>().mainTexture = images[0];
				break;

			case 2:
				buttons[0].gameObject.SetActive(true);
				switch (iFigureNoob)
				{
				case 0:
					buttons[0].GetComponent<UITexture>().mainTexture = images[5];
					break;	
				case 1:
					buttons[0].GetComponent<UITexture>().mainTexture = images[2];
					break;	
				case 2:
					buttons[0].GetComponent<UITexture>().mainTexture = images[1];
					break;	
				}
				buttons[1].gameObject.SetActive(true);
				buttons[1].GetComponent<UITexture>().mainTexture = images[0];
				buttons[2].gameObject.SetActive(true);
				// At difficulty 2 the flip is always BackFlip; the flip roll only matters from
				// difficulty 3.
				buttons[2].GetComponent<UITexture>().mainTexture = images[6];
				break;

			case 3:
				buttons[0].gameObject.SetActive(true);
				switch (iFigureNoob)
				{
				case 0:
					buttons[0].GetComponent<UITexture>().mainTexture = images[5];
					break;	
				case 1:
					buttons[0].GetComponent<UITexture>().mainTexture = images[2];
					break;	
				case 2:
					buttons[0].GetComponent<UITexture>().mainTexture = images[1];
					break;	
				}
				buttons[1].gameObject.SetActive(true);
				buttons[1].GetComponent<UITexture>().mainTexture = images[0];
				buttons[2].gameObject.SetActive(true);
				// Rolled flip: an iFigureFlip of 0 shows the BackFlip picture and 1 shows the
				// FrontFlip picture.
				switch (iFigureFlip)
				{
				case 0:
					buttons[2].GetComponent<UITexture>().mainTexture = images[6];
					break;	
				case 1:
					buttons[2].GetComponent<UITexture>().mainTexture = images[3];
					break;	
				}
				break;
				
			case 4:
				buttons[0].gameObject.SetActive(true);
				// From difficulty 4 the first button is the rotation instead of a basic figure, so
				// slot 0 maps to Rotation_360 here.
				buttons[0].GetComponent<UITexture>().mainTexture = images[0];
				buttons[1].gameObject.SetActive(true);
				switch (iFigureFlip)
				{
				case 0:
					buttons[1].GetComponent<UITexture>().mainTexture = images[6];
					break;	
				case 1:
					buttons[1].GetComponent<UITexture>().mainTexture = images[3];
					break;	
				}
				buttons[2].gameObject.SetActive(true);
				// One picture for several outcomes: clicButton rolls the actual figure when this
				// button is pressed.
				buttons[2].GetComponent<UITexture>().mainTexture = images[4];
				break;
			
			case 5:
				buttons[0].gameObject.SetActive(true);
				buttons[0].GetComponent<UITexture>().mainTexture = images[0];
				buttons[1].gameObject.SetActive(true);
				switch (iFigureFlip)
				{
				case 0:
					buttons[1].GetComponent<UITexture>().mainTexture = images[6];
					break;	
				case 1:
					buttons[1].GetComponent<UITexture>().mainTexture = images[3];
					break;	
				}
				buttons[2].gameObject.SetActive(true);
				buttons[2].GetComponent<UITexture>().mainTexture = images[4];
				break;
			}
		}
		else
		{
			// For a recovery at difficulty 0..2 only buttons[3] shows, with the first image; it picks
			// as clicButton1 does.
			switch (Persistant.iDifficulty)
			{
			case 0:
				buttons[3].gameObject.SetActive(true);
				buttons[3].GetComponent<UITexture>().mainTexture = images[0];
				break;
				
			case 1:
				buttons[3].gameObject.SetActive(true);
				buttons[3].GetComponent<UITexture>().mainTexture = images[0];
				break;
				
			case 2:
				buttons[3].gameObject.SetActive(true);
				buttons[3].GetComponent<UITexture>().mainTexture = images[0];
				break;
				
			// From difficulty 3, a recovery uses the same three-button shape as a jump, but
			// clicButton stores no rotation amount for these choices.
			case 3:
				buttons[0].gameObject.SetActive(true);
				switch (iFigureNoob)
				{
				case 0:
					buttons[0].GetComponent<UITexture>().mainTexture = images[5];
					break;	
				case 1:
					buttons[0].GetComponent<UITexture>().mainTexture = images[2];
					break;	
				case 2:
					buttons[0].GetComponent<UITexture>().mainTexture = images[1];
					break;	
				}
				buttons[1].gameObject.SetActive(true);
				buttons[1].GetComponent<UITexture>().mainTexture = images[0];
				buttons[2].gameObject.SetActive(true);
				// The matching click always sets BackFlip, whose picture is images[6].
				buttons[2].GetComponent<UITexture>().mainTexture = images[6];
				break;
				
			case 4:
				buttons[0].gameObject.SetActive(true);
				switch (iFigureNoob)
				{
				case 0:
					buttons[0].GetComponent<UITexture>().mainTexture = images[5];
					break;	
				case 1:
					buttons[0].GetComponent<UITexture>().mainTexture = images[2];
					break;	
				case 2:
					buttons[0].GetComponent<UITexture>().mainTexture = images[1];
					break;	
				}
				buttons[1].gameObject.SetActive(true);
				buttons[1].GetComponent<UITexture>().mainTexture = images[0];
				buttons[2].gameObject.SetActive(true);
				switch (iFigureFlip)
				{
				case 0:
					buttons[2].GetComponent<UITexture>().mainTexture = images[6];
					break;	
				case 1:
					buttons[2].GetComponent<UITexture>().mainTexture = images[3];
					break;	
				}
				break;
				
			case 5:
				buttons[0].gameObject.SetActive(true);
				switch (iFigureNoob)
				{
				case 0:
					buttons[0].GetComponent<UITexture>().mainTexture = images[5];
					break;	
				case 1:
					buttons[0].GetComponent<UITexture>().mainTexture = images[2];
					break;	
				case 2:
					buttons[0].GetComponent<UITexture>().mainTexture = images[1];
					break;	
				}
				buttons[1].gameObject.SetActive(true);
				buttons[1].GetComponent<UITexture>().mainTexture = images[0];
				buttons[2].gameObject.SetActive(true);
				switch (iFigureFlip)
				{
				case 0:
					buttons[2].GetComponent<UITexture>().mainTexture = images[6];
					break;	
				case 1:
					buttons[2].GetComponent<UITexture>().mainTexture = images[3];
					break;	
				}
				break;
			}
		}
	}

	public void clicButton1()
	{
		// Each handler passes its 0-based slot to clicButton.
		clicButton(0);
	}
	
	public void clicButton2()
	{
		clicButton(1);
	}
	
	public void clicButton3()
	{
		clicButton(2);
	}

	/// <summary>
	/// Maps a slot to a figure with the same jump flag, difficulty and rolls that InitButtons used,
	/// so the stored figure matches the pressed button's picture. A slot with no entry for the
	/// current difficulty, such as slot 2 at jump difficulty 1, leaves refFigureType as it was.
	/// </summary>
	private void clicButton(int _index)
	{
		// Reset first because most figures set no rotation. Without it, a BackFlip chosen after a
		// 1080 rotation would keep 1080.
		Player.instance.refFigureRotation = 0;

		if (isJump)
		{
			switch (Persistant.iDifficulty)
			{
			case 0:
				switch (_index)
				{
				case 0:
					Player.instance.refFigureType = SequenceType.Droit;
					break;
				case 1:
					Player.instance.refFigureType = SequenceType.Ecart;
					break;
				case 2:
					Player.instance.refFigureType = SequenceType.Dafty;
					break;
				}
				break;
				
			case 1:
				switch (_index)
				{
				case 0:
					switch (iFigureNoob)
					{
					case 0:
						Player.instance.refFigureType = SequenceType.Droit;
						break;
					case 1:
						Player.instance.refFigureType = SequenceType.Ecart;
						break;
					case 2:
						Player.instance.refFigureType = SequenceType.Dafty;
						break;
					}
					break;
				case 1:
					Player.instance.refFigureType = SequenceType.Rotation_180;
					break;
				}
				break;
				
			case 2:
				switch (_index)
				{
				case 0:
					switch (iFigureNoob)
					{
					case 0:
						Player.instance.refFigureType = SequenceType.Droit;
						break;
					case 1:
						Player.instance.refFigureType = SequenceType.Ecart;
						break;
					case 2:
						Player.instance.refFigureType = SequenceType.Dafty;
						break;
					}
					break;
				case 1:
					Player.instance.refFigureType = SequenceType.Rotation_360;
					// For Rotation_360 the amount grows with difficulty, in multiples of 360: 360,
					// 720, 1080 and 1440.
					Player.instance.refFigureRotation = 360;
					break;
				case 2:
					Player.instance.refFigureType = SequenceType.BackFlip;
					break;
				}
				break;
				
			case 3:
				switch (_index)
				{
				case 0:
					switch (iFigureNoob)
					{
					case 0:
						Player.instance.refFigureType = SequenceType.Droit;
						break;
					case 1:
						Player.instance.refFigureType = SequenceType.Ecart;
						break;
					case 2:
						Player.instance.refFigureType = SequenceType.Dafty;
						break;
					}
					break;
				case 1:
					Player.instance.refFigureType = SequenceType.Rotation_360;
					Player.instance.refFigureRotation = 720;
					break;
				case 2:
					switch (iFigureFlip)
					{
					case 0:
						Player.instance.refFigureType = SequenceType.BackFlip;
						// For flips the amount is a small count instead: BackFlip gets 2, 3 and 4
						// at difficulties 3, 4 and 5, and FrontFlip gets 2 and 3 at 4 and 5.
						// FrontFlip here and BackFlip at difficulty 2 keep 0.
						Player.instance.refFigureRotation = 2;
						break;
					case 1:
						Player.instance.refFigureType = SequenceType.FrontFlip;
						break;
					}
					break;
				}
				break;
				
			case 4:
				switch (_index)
				{
				case 0:
					Player.instance.refFigureType = SequenceType.Rotation_360;
					Player.instance.refFigureRotation = 1080;
					break;
				case 1:
					switch (iFigureFlip)
					{
					case 0:
						Player.instance.refFigureType = SequenceType.BackFlip;
						Player.instance.refFigureRotation = 3;
						break;
					case 1:
						Player.instance.refFigureType = SequenceType.FrontFlip;
						Player.instance.refFigureRotation = 2;
						break;
					}
					break;
				case 2:
					// Rolled at click time, not in InitButtons, so Cork and Rodeo both sit behind
					// the same images[4] picture.
					switch (RandomGenerator.getRandomRange(0, 2))
					{
					case 0:
						Player.instance.refFigureType = SequenceType.Cork;
						break;
					case 1:
						Player.instance.refFigureType = SequenceType.Rodeo;
						break;
					}
					break;
				}
				break;
				
			case 5:
				switch (_index)
				{
				case 0:
					Player.instance.refFigureType = SequenceType.Rotation_360;
					Player.instance.refFigureRotation = 1440;
					break;
				case 1:
					switch (iFigureFlip)
					{
					case 0:
						Player.instance.refFigureType = SequenceType.BackFlip;
						Player.instance.refFigureRotation = 4;
						break;
					case 1:
						Player.instance.refFigureType = SequenceType.FrontFlip;
						Player.instance.refFigureRotation = 3;
						break;
					}
					break;
				case 2:
					// At the top difficulty, a five-way roll adds Bio, Misty and FlatSpin to Cork
					// and Rodeo.
					switch (RandomGenerator.getRandomRange(0, 5))
					{
					case 0:
						Player.instance.refFigureType = SequenceType.Cork;
						break;
					case 1:
						Player.instance.refFigureType = SequenceType.Rodeo;
						break;
					case 2:
						Player.instance.refFigureType = SequenceType.Bio;
						break;
					case 3:
						Player.instance.refFigureType = SequenceType.Misty;
						break;
					case 4:
						Player.instance.refFigureType = SequenceType.FlatSpin;
						break;
					}
					break;
				}
				break;
				
			}
		}
		else
		{
			// Recovery table: at difficulty 0..2 only slot 0 is filled, giving Retablissement.
			// From 3 it mirrors the jump choices but leaves refFigureRotation at 0 for every
			// figure.
			switch (Persistant.iDifficulty)
			{
			case 0:
				switch (_index)
				{
				case 0:
					Player.instance.refFigureType = SequenceType.Retablissement;
					break;
				}
				break;
				
			case 1:
				switch (_index)
				{
				case 0:
					Player.instance.refFigureType = SequenceType.Retablissement;
					break;
				}
				break;
				
			case 2:
				switch (_index)
				{
				case 0:
					Player.instance.refFigureType = SequenceType.Retablissement;
					break;
				}
				break;
				
			case 3:
				switch (_index)
				{
				case 0:
					switch (iFigureNoob)
					{
					case 0:
						Player.instance.refFigureType = SequenceType.Droit;
						break;
					case 1:
						Player.instance.refFigureType = SequenceType.Ecart;
						break;
					case 2:
						Player.instance.refFigureType = SequenceType.Dafty;
						break;
					}
					break;
				case 1:
					Player.instance.refFigureType = SequenceType.Rotation_360;
					break;
				case 2:
					Player.instance.refFigureType = SequenceType.BackFlip;
					break;
				}
				break;
				
			case 4:
				switch (_index)
				{
				case 0:
					switch (iFigureNoob)
					{
					case 0:
						Player.instance.refFigureType = SequenceType.Droit;
						break;
					case 1:
						Player.instance.refFigureType = SequenceType.Ecart;
						break;
					case 2:
						Player.instance.refFigureType = SequenceType.Dafty;
						break;
					}
					break;
				case 1:
					Player.instance.refFigureType = SequenceType.Rotation_360;
					break;
				case 2:
					switch (iFigureFlip)
					{
					case 0:
						Player.instance.refFigureType = SequenceType.BackFlip;
						break;
					case 1:
						Player.instance.refFigureType = SequenceType.FrontFlip;
						break;
					}
					break;
				}
				break;
				
			case 5:
				switch (_index)
				{
				case 0:
					switch (iFigureNoob)
					{
					case 0:
						Player.instance.refFigureType = SequenceType.Droit;
						break;
					case 1:
						Player.instance.refFigureType = SequenceType.Ecart;
						break;
					case 2:
						Player.instance.refFigureType = SequenceType.Dafty;
						break;
					}
					break;
				case 1:
					Player.instance.refFigureType = SequenceType.Rotation_360;
					break;
				case 2:
					switch (iFigureFlip)
					{
					case 0:
						Player.instance.refFigureType = SequenceType.BackFlip;
						break;
					case 1:
						Player.instance.refFigureType = SequenceType.FrontFlip;
						break;
					}
					break;
				}
				break;
				
			}
		}

		// Called once the type and rotation are written; this method never hides the panel itself.
		Player.instance.checkQTEElan();
	}
}
