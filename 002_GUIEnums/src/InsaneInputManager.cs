/*
 * Runs each frame's input. It updates a shake detector from the accelerometer, lets
 * GUIInputManager handle touches and mouse, and passes the frame to the world input manager only
 * when no press landed on the GUI. Shake state is exposed through isShaking and timeShaking.
 */
using UnityEngine;

public class InsaneInputManager : InsaneMonoBehaviour
{
	Vector3 lastFrameAcceleration;
	Vector3 shakingVector;
	Vector3 shakingDeceleration;
	float sqrMagnitudeForShake;
	float sqrMagnitudeForStopShake;
	
	[HideInInspector]
	public bool isShaking;
	[HideInInspector]
	public float timeShaking;
	
	[SerializeField]
	GUIInputManager guiInputManager;
	[SerializeField]
	BaseWorldInputManager worldInputManager;

	public override void Awake()
	{
		base.Awake();
		shakingDeceleration = new Vector3(2f, 2f, 2f);
		sqrMagnitudeForShake = 1f;
		sqrMagnitudeForStopShake = 0.8f;
	}

	public override void Update()
	{
		base.Update();
		UpdateShake();

		//--
		guiInputManager.CustomUpdate();
		if (!guiInputManager.hasInput)
		{
			worldInputManager.CustomUpdate();
		}
	}
	
	Vector3 __currentAccelerationDelta;
	/// <summary>
	/// Each axis decays by 2 per second of myDeltaTime and is clamped to 0..1.2 before this frame's
	/// absolute acceleration change is added, so the sum can briefly pass 1.2. Shaking starts above
	/// squared length 1 and stops below 0.8; between them the state holds, e.g. (0.6, 0.6, 0.3)
	/// gives 0.81 and changes nothing.
	/// </summary>
	public void UpdateShake()
	{
		//Reduzindo
		shakingVector.x = Mathf.Clamp(shakingVector.x - shakingDeceleration.x * myDeltaTime, 0, 1.2f);
		shakingVector.y = Mathf.Clamp(shakingVector.y - shakingDeceleration.y * myDeltaTime, 0, 1.2f);
		shakingVector.z = Mathf.Clamp(shakingVector.z - shakingDeceleration.z * myDeltaTime, 0, 1.2f);
		
		//Adicionando
		__currentAccelerationDelta.x = Mathf.Abs(Input.acceleration.x - lastFrameAcceleration.x);
		__currentAccelerationDelta.y = Mathf.Abs(Input.acceleration.y - lastFrameAcceleration.y);
		__currentAccelerationDelta.z = Mathf.Abs(Input.acceleration.z - lastFrameAcceleration.z);
		shakingVector += __currentAccelerationDelta;
		
		//Ver se esta chacoalhando
		if (shakingVector.sqrMagnitude > sqrMagnitudeForShake)
		{
			// timeShaking restarts only on the transition into shaking.
			if (!isShaking)
			{
				isShaking = true;
				timeShaking = 0;
			}
		}
		else if (shakingVector.sqrMagnitude < sqrMagnitudeForStopShake)
		{
			isShaking = false;
			timeShaking = 0;
		}
		
		if (isShaking) timeShaking += Time.deltaTime;
		
		//atualizando o Acceleration anterior
		lastFrameAcceleration = Input.acceleration;
	}
}
