/*
 * Keeps this object's x equal to the camera's by handling CameraMoved broadcasts, leaving its y
 * and z unchanged.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Background : MonoBehaviour
{
    void Awake()
    {
        EventManager.SubscribeCameraMoved(new EventManager.CameraMovedHandler(TrackCameraMovement));
    }
    

    private void TrackCameraMovement(float xPosition)
    {
        transform.position = new Vector3(xPosition, transform.position.y, transform.position.z);
    }
}
