/*
 * Moves this object sideways between five lanes, numbered 0 to 4, along its local x axis.
 * changeLane checks whether a change is allowed, updates iLane and the player's state, and then
 * resetPosition either tweens or snaps to that lane's x. When the tween completes, endTween
 * returns the player to the normal state and sets iLaneBeforeChange to the current lane. putAside
 * forces a one-lane shift without animation and uses iLaneBeforeChange to go back the way the last
 * change came.
 */
using UnityEngine;
using DG.Tweening;

public class Container : MonoBehaviour {
		
	/// <summary>
	/// Holds the lane from before the most recent change. It equals iLane once a tween ends, but
	/// stays one lane apart after a change made without animation.
	/// </summary>
	public int iLaneBeforeChange = 2;
	public int iLane = 2;
	public static Container instance;
	public Transform myTransform;
	Tweener tweenMove;
	public bool isGoingRight;
	Vector3 tmpVector3;
		
	void Start()
	{
		instance = this;
		myTransform = transform;
	}
	
	void endTween()
	{
		if(tweenMove != null)
		{
			tweenMove.Kill();
			tweenMove = null;
		}
		
		Player.instance.switchState(C.PLAYER_STATE_NORMAL);
		iLaneBeforeChange = iLane;
	}
	
	/// <summary>
	/// Examples: after moving from 3 to 2, it goes right, back to 3. With no change recorded, it
	/// goes left from lane 2 or higher, and right from lane 0 or 1.
	/// </summary>
	public void putAside()
	{
		if(iLaneBeforeChange > iLane)
		{
			changeLane(true, false, true);
		}
		else if(iLaneBeforeChange < iLane)
		{
			changeLane(false, false, true);
		}
		else if(iLane >= 2)
		{
			changeLane(false, false, true);
		}
		else
		{
			changeLane(true, false, true);
		}
	}
	
	public void changeLane(bool _rightSide, bool _anim = true, bool _force = false)
	{
		// A change already in progress, or a speed below a quarter of fBaseSpeed, blocks only
		// unforced calls. The braking check below blocks every call.
		if(Player.instance.isInState(C.PLAYER_STATE_SWITCHINGLANE)
		   || Tracker.instance.mySplineMove.speed < (LevelManager.instance.fBaseSpeed * .25f))
		{
			if(!_force) return;
		}
		
		if(Tracker.instance.isBraking)
			return;
		
		iLaneBeforeChange = iLane;
		
		if(_rightSide)
		{
			if(iLane == 4) return;
			
			if(_anim && !Player.instance.myAnimation.AnimIsPlaying("Virage_Gauche_Start") && !Player.instance.myAnimation.AnimIsPlaying("Virage_Gauche_Middle") && !Player.instance.myAnimation.AnimIsPlaying("Virage_Gauche_End") && !Player.instance.myAnimation.AnimIsPlaying("Virage_Droite_Start") && !Player.instance.myAnimation.AnimIsPlaying("Virage_Droite_Middle") && !Player.instance.myAnimation.AnimIsPlaying("Virage_Droite_End"))
			{
				Player.instance.myAnimation.ChangeAnim("Drift_Normal",0.5f);
			}
			// Killing the running tween here also resets the player to the normal state, which the
			// switch below overrides when the change is animated.
			endTween();
			iLane ++;
			isGoingRight = true;
		}
		else
		{
			if(iLane == 0) return;
			
			if(_anim && !Player.instance.myAnimation.AnimIsPlaying("Virage_Gauche_Start") && !Player.instance.myAnimation.AnimIsPlaying("Virage_Gauche_Middle") && !Player.instance.myAnimation.AnimIsPlaying("Virage_Gauche_End") && !Player.instance.myAnimation.AnimIsPlaying("Virage_Droite_Start") && !Player.instance.myAnimation.AnimIsPlaying("Virage_Droite_Middle") && !Player.instance.myAnimation.AnimIsPlaying("Virage_Droite_End"))
			{
				Player.instance.myAnimation.ChangeAnim("Drift_Normal",0.5f,true);
			}
	
			endTween();
			iLane --;
			isGoingRight = false;
		}
		
		if(_anim)
		{
			Player.instance.switchState(C.PLAYER_STATE_SWITCHINGLANE);
		}
		
		resetPosition(_anim);
	}
	
	public void resetPosition(bool _anim = true)
	{
		tmpVector3 = myTransform.localPosition;
		// Lane 0 gives -8, lane 2 gives 0 and lane 4 gives 8, each multiplied by fScaleMod.
		tmpVector3.x = (-8f + iLane * 4f) * LevelManager.instance.fScaleMod;
		if(_anim)
		{
			tweenMove = myTransform.DOLocalMove(tmpVector3, 0.5f).SetEase(Ease.OutQuad).OnComplete(endTween);
		}
		else
		{
			myTransform.localPosition = tmpVector3;
		}
	}
	
	public void killTween()
	{
		if(tweenMove != null)
		{
			tweenMove.Kill();
			tweenMove = null;
		}
	}
}
