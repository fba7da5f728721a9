using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CameraFollow : MonoBehaviour
{
    public float xPositionFreedom = 10;

    void Awake()
    {
        //Subscribe
        EventManager.SubscribePlayerMoved(new EventManager.PlayerMovedHandler(TrackPlayerMovement));
    }

    /// <summary>
    /// The camera holds still while the player is within xPositionFreedom, then trails at exactly
    /// that distance: freedom 10, camera 0 and player 12 give camera 2.
    /// </summary>
    private void TrackPlayerMovement(float xPosition)
    {
        //Track by x-axis
        float neededMovement = (xPosition - transform.position.x);
        float newX = 0;
        //If the player is currently outside xPositionFreedom, we need to move.
        if (Math.Abs(neededMovement) > xPositionFreedom)
        {
            if (neededMovement > 0)
            {
                //Seeker is to the right, followers should be to the left
                newX = xPosition - xPositionFreedom;
            }
            else
            {
                //Seeker is to the left, followers should be to the right
                newX = xPosition + xPositionFreedom;
            }

            //Only move if xposition has changed - max limit
            transform.position = new Vector3(newX, transform.position.y, transform.position.z);
            // Raised only when the camera actually moved.
            EventManager.TriggerCameraMoved(transform.position.x);
        }
    }
}
