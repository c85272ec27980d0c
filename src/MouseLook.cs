using UnityEngine;

/// MouseLook rotates the transform based on the mouse delta.
/// Minimum and Maximum values can be used to constrain the possible rotation

/// To make an FPS style character:
/// - Create a capsule.
/// - Add a rigidbody to the capsule
/// - Add the MouseLook script to the capsule.
///   -> Set the mouse look to use LookX. (You want to only turn character but not tilt it)
/// - Add FPSInputController script to the capsule
///   -> A CharacterMotor and a CharacterController component will be automatically added.

/// - Create a camera. Make the camera a child of the capsule. Reset it's transform.
/// - Add a MouseLook script to the camera.
///   -> Set the mouse look to use LookY. (You want the camera to tilt up and down like a head. The character already turns.)
[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour {
	
	public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public bool InvertYAxis;
	public float sensitivityX = 15F;
	public float sensitivityY = 15F;
	
	public float minimumX = -360F;
	public float maximumX = 360F;
	
	public float minimumY = -60F;
	public float maximumY = 60F;
	
	float rotationY = 0F;
	System.Action _settingsChanged;
	
	void Update ()
	{
        // Read every frame, so the values from Start and SettingsChanged are overwritten each
        // Update. InvertYAxis is not re-read here.
        sensitivityX = SettingsManager.Instance.MouseSensitivity.x;
        sensitivityY = SettingsManager.Instance.MouseSensitivity.y;

		if (axes == RotationAxes.MouseXAndY)
		{
			float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;
			
			// Pitch is kept in its own field and clamped to minimumY..maximumY. Reading it back
			// from euler angles would wrap past 360.
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY * (InvertYAxis ? -1 : 1);
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			
			// Pitch is negated because a positive x rotation tilts the view down.
			transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
		}
		else if (axes == RotationAxes.MouseX)
		{
			transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
		}
		else
		{
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY * (InvertYAxis ? -1 : 1);
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			
			transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
		}
	}
	
	void Start ()
	{
		// Make the rigid body not change rotation
		if (rigidbody)
			rigidbody.freezeRotation = true;

        sensitivityX = SettingsManager.Instance.MouseSensitivity.x;
        sensitivityY = SettingsManager.Instance.MouseSensitivity.y;
        InvertYAxis = SettingsManager.Instance.InvertYAxis;

        SettingsManager.Instance.SettingsChanged += _settingsChanged =
            () => 
                    {
                        sensitivityX = SettingsManager.Instance.MouseSensitivity.x;
                        sensitivityY = SettingsManager.Instance.MouseSensitivity.y;
                        InvertYAxis = SettingsManager.Instance.InvertYAxis;                       
                    };

	}

	// The settings manager outlives the scene, so the handler is taken off it.
	void OnDestroy ()
	{
		SettingsManager.Instance.SettingsChanged -= _settingsChanged;
	}
}
