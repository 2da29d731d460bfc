/*
 * Feeds drag input into a Cinemachine FreeLook camera's X and Y axis input values every frame. On
 * Android and iPhone it reads touches that are not over UI and only turns for drags on the right
 * part of the screen. On other platforms it reads the mouse axes while the left button is held.
 * When input stops, both axes are set back to 0 so the camera stops turning.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Cinemachine;

public class CamMovement : MonoBehaviour
{
    public CinemachineFreeLook MainCamera;
    void Update()
    {
        CameraMovement();
    }

    private void CameraMovement()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                Touch[] myTouches = Input.touches;
                for (int i = 0; i < Input.touchCount; i++)
                {
                    // Touches over a UI element are skipped, so pressing on-screen controls does
                    // not also rotate the camera.
                    if (!EventSystem.current.IsPointerOverGameObject(myTouches[i].fingerId))
                    {
                        switch (myTouches[i].phase)
                        {
                            case TouchPhase.Moved:
                                // Only the right part of the screen counts. With Screen.width 1000
                                // the threshold is 400, so a drag at x=500 rotates and one at
                                // x=300 does not. Deltas are scaled by 0.1, so a 20-pixel move
                                // gives an input of 2.
                                if (myTouches[i].position.x > Screen.width / 2.5f)
                                {
                                    MainCamera.m_XAxis.m_InputAxisValue = myTouches[i].deltaPosition.x * 0.1f;
                                    MainCamera.m_YAxis.m_InputAxisValue = myTouches[i].deltaPosition.y * 0.1f
                                        ;
                                }

                                break;
                            // Lifting any finger that was not over UI clears both axes.
                            case TouchPhase.Ended:
                                MainCamera.m_XAxis.m_InputAxisValue = 0;
                                MainCamera.m_YAxis.m_InputAxisValue = 0;

                                break;
                        }
                    }
                }
            }
            else
            {
                // With no touches at all, both axes are cleared so the camera stops.
                MainCamera.m_XAxis.m_InputAxisValue = 0;
                MainCamera.m_YAxis.m_InputAxisValue = 0;
            }
        }
        else
        {
            // The mouse path rotates only while the left button is held.
            if (Input.GetMouseButton(0))
            {
                MainCamera.m_YAxis.m_InputAxisValue = Input.GetAxis("Mouse Y");
                MainCamera.m_XAxis.m_InputAxisValue = Input.GetAxis("Mouse X");
            }
            else
            {
                MainCamera.m_YAxis.m_InputAxisValue = 0;
                MainCamera.m_XAxis.m_InputAxisValue = 0;
            }
        }
    }
}
