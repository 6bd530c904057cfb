/*
 * Keeps the camera trailing a target along z. Each late frame it holds its own x and y, aims for
 * the target's z minus offsetZ, and eases there with SmoothDamp.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraController1 : MonoBehaviour
{
    public Transform target;
    public float offsetZ = 3.5f;
    public float smoothTime = 0.0002f;
    private Vector3 velocity = Vector3.zero;

    void LateUpdate()
    {
        MoveCamera();
    }

    void MoveCamera()
    {
      
        if (target)
        {
            var targetPosition = transform.position;
            targetPosition.z = target.position.z - offsetZ;
            // A fresh zero velocity goes to SmoothDamp on every call, so no damping speed carries
            // over between frames. Example: target z 20 with offsetZ 3.5 gives a goal z of 16.5.
            Vector3 currentVelocity = new Vector3();
            GetComponent<Camera>().transform.position = Vector3.SmoothDamp(
                GetComponent<Camera>().transform.position, targetPosition, 
                    ref currentVelocity, smoothTime, float.MaxValue, Time.deltaTime);
        }
    }
}
