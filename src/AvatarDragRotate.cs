/*
 * While a drag that began on this object's collider continues, targetBody spins around its own up
 * axis by the mouse's horizontal movement times rotationSpeed each frame. When the button is
 * released, the speed drops to zero at once.
 */
using UnityEngine;

public class AvatarDragRotate : MonoBehaviour {
	public GameObject targetBody;	
	private float rotationSpeed = 5f;
	private float lerpSpeed = 1f;
	
	private Vector3 theSpeed;
	private Vector3 avgSpeed;
	private bool isDragging;

	private Vector3 targetSpeedX;
	
	
	public void OnMouseDown(){
		isDragging = true;
	}
	
	void Update(){
		if(Input.GetMouseButton(0) && isDragging){
			theSpeed = new Vector3(-Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"), 0); 						
			avgSpeed = Vector3.Lerp(avgSpeed, theSpeed, Time.deltaTime*5f); 
		}else{
			if(isDragging){
				theSpeed = avgSpeed;
				isDragging = false;
			}			
			float t = Time.deltaTime * lerpSpeed;
			theSpeed = Vector3.zero;
		}		
		targetBody.transform.Rotate(targetBody.transform.up * theSpeed.x * rotationSpeed,Space.World);
	}
}
