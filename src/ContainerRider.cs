/*
 * Moves a rider across the same five lanes as Container, using the same x formula with an in-out
 * ease. chooseAnotherLane reads the rider's current module and the lane held by Container, then
 * picks a direction for changeLane to step in. In the module branch it first sets iLane so that
 * the single step lands on the chosen lane. endTween only kills the tween and touches no other
 * state.
 */
using UnityEngine;
using DG.Tweening;

public class ContainerRider : MonoBehaviour {
		
	public int iLane = 2;
	public static ContainerRider instance;
	public Rider myRider;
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
		
	}
	
	public void chooseAnotherLane()
	{
		// Traced results: for module lane 1, the rider ends in lane 4 if Container is in lane 3,
		// and in lane 3 otherwise. For module lane 2, it ends in lane 4 or lane 0. For module lane
		// 3, it ends in lane 0 if Container is in lane 1, and in lane 1 otherwise.
		if(myRider.currentTrack != null && myRider.currentTrack.currentModule != null && myRider.currentTrack.currentModule.isTaking3Lanes
		   && myRider.currentTrack.currentModule.iLane >= 1 && myRider.currentTrack.currentModule.iLane <= 3)
		{
			if(myRider.currentTrack.currentModule.iLane == 1 )
			{
				if(Container.instance.iLane == 3)
				{
					iLane = 3;
				}
				else
				{
					iLane = 2;
				}
				changeLane(true, true);
			}
			else if(myRider.currentTrack.currentModule.iLane == 2 )
			{
				if(Container.instance.iLane == 0)
				{
					iLane = 3;
					changeLane(true, true);
				}
				else if(Container.instance.iLane == 4)
				{
					iLane = 1;
					changeLane(false, true);
				}
				else if(iLane <= 2 )
				{
					iLane = 1;
					changeLane(false, true);
				}
				else
				{
					iLane = 3;
					changeLane(true, true);
				}
			}
			else if(myRider.currentTrack.currentModule.iLane == 3 )
			{
				if(Container.instance.iLane == 1)
				{
					iLane = 1;
				}
				else
				{
					iLane = 2;
				}
				changeLane(false, true);
			}
		}
		else
		{
			// Without a qualifying module, a rider at either edge steps inward.
			if(iLane == 0)
			{
				changeLane(true, true);
			}
			else if(iLane == 4)
			{
				changeLane(false, true);
			}
			else
			{		
				// Steps left when Container is in the next lane to the right, and steps right
				// otherwise.
				if(iLane + 1 == Container.instance.iLane)
				{
					 changeLane(false, true);
				}
				else
				{
					changeLane(true, true);
				}
			}
		}
	}
	
	public void changeLane(bool _rightSide, bool _anim = true)
	{
		if(_rightSide)
		{
			if(iLane == 4) return;
			
			endTween();
			iLane ++;
			isGoingRight = true;
		}
		else
		{
			if(iLane == 0) return;
	
			endTween();
			iLane --;
			isGoingRight = false;
		}
		
		resetPosition(_anim);
	}
	
	public void resetPosition(bool _anim = true)
	{
		tmpVector3 = myTransform.localPosition;
		tmpVector3.x = (-8f + iLane * 4f) * LevelManager.instance.fScaleMod;
		if(_anim)
		{
			tweenMove = myTransform.DOLocalMove(tmpVector3, 0.5f).SetEase(Ease.InOutQuad).OnComplete(endTween);
		}
		else
		{
			myTransform.localPosition = tmpVector3;
		}
	}
}
