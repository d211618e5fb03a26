/*
 * Moves the camera up after the player once the player rises above the start height plus 2, and
 * otherwise eases it back to its original position. On each frame that it moves, it shifts the
 * background by the camera's vertical movement and asks the player to refresh its screen position.
 */
using UnityEngine;

public class CameraFollow : InsaneMonoBehaviour {
	private CascaoController cascao;
	private Vector3 cameraStartPosition;
	private Vector3 _cameraDelta;
	private float delayAcceleration;
	
	private float lastFrameY;
	
	void Start(){
		cascao = FindObjectOfType(typeof(CascaoController)) as CascaoController;
		cameraStartPosition = myTransform.position;
		cameraStartPosition.y += 2.0f;
		_cameraDelta = cameraStartPosition;
		delayAcceleration = 10f;
		lastFrameY = 0;
	}
	
	public override void Update(){
		base.Update();

		if(cascao.myTransform.position.y > cameraStartPosition.y){
			_cameraDelta.y = cascao.myTransform.position.y - cameraStartPosition.y;
			lastFrameY = myTransform.position.y;
			// A lerp factor of delta × 10 closes about a sixth of the remaining gap per frame at
			// 60 fps.
			myTransform.position = Vector3.Lerp(myTransform.position, _cameraDelta, myDeltaTime * delayAcceleration);
			
			BackgroundController.instance.MoveBackgroundY(lastFrameY -  myTransform.position.y);
			
			cascao.UpdateScreenPosition();
		}else if(myTransform.position != cameraStartPosition - Vector3.up * 2.0f){
			lastFrameY = myTransform.position.y;
			myTransform.position = Vector3.Lerp(myTransform.position, cameraStartPosition - Vector3.up * 2.0f, myDeltaTime * delayAcceleration);

			BackgroundController.instance.MoveBackgroundY(lastFrameY -  myTransform.position.y);
			cascao.UpdateScreenPosition();
		}
		
	}
}
