/*
 * Returns the main camera's forward and right axes flattened onto the horizontal plane and
 * normalized; a camera facing straight down gives a zero forward.
 */
using UnityEngine;

namespace GGJ21.Game
{
    public class CameraManager : MonoBehaviour
    {
        public Camera mainCamera;

        public void CameraDirection(out Vector3 forward, out Vector3 right)
        {
            forward = mainCamera.transform.forward;
            right = mainCamera.transform.right;

            forward.y = 0f;
            right.y = 0f;

            forward.Normalize();
            right.Normalize();
        }
    }
}
