// Stand-ins for the car-controller package's two classes that the game names: the camera that
// follows playerCar, and the car controller, of which the game calls nothing.
using UnityEngine;

public class RCCCarCamera : MonoBehaviour
{
	public Transform playerCar;
}

public class RCCCarControllerV2 : MonoBehaviour { }
