/*
 * Drives a car from the input axes on each physics step: input is scaled to a torque and a
 * steering angle and applied to both wheel colliders of each axle flagged motor or steering. Each
 * axle's visual wheels are then moved to their colliders' poses.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AxleInfo {
	public WheelCollider leftWheel;
	public WheelCollider rightWheel;
	public Transform leftVisualWheel;
	public Transform rightVisualWheel;
	public bool motor;
	public bool steering;
}

public class SimpleCarController : MonoBehaviour {
	public List<AxleInfo> axleInfos; 
	public float maxMotorTorque;
	
	public float maxSteeringAngle;
	
	public void ApplyLocalPositionToVisuals(WheelCollider collider,Transform visualWheel)
	{
		Vector3 position;
		Quaternion rotation;
		collider.GetWorldPose(out position, out rotation);
		visualWheel.transform.position = position;
		visualWheel.transform.rotation = rotation;
	}

	
	public void FixedUpdate() {
		// GetAxis gives -1 to 1, so with maxMotorTorque 400 a half-pressed forward input yields
		// 200 torque, and negative input reverses the torque.
		float motor = maxMotorTorque * Input.GetAxis("Vertical");
		float steering = maxSteeringAngle * Input.GetAxis("Horizontal");		
		foreach (AxleInfo axleInfo in axleInfos)
		{
			if (axleInfo.steering) {
				axleInfo.leftWheel.steerAngle = steering;
				axleInfo.rightWheel.steerAngle = steering;
			}
			if (axleInfo.motor) {
				axleInfo.leftWheel.motorTorque = motor;
				axleInfo.rightWheel.motorTorque = motor;
			}
			ApplyLocalPositionToVisuals(axleInfo.leftWheel,axleInfo.leftVisualWheel);
			ApplyLocalPositionToVisuals(axleInfo.rightWheel,axleInfo.rightVisualWheel);
		}
	}
}
