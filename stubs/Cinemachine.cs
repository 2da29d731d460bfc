// Stand-in for the Cinemachine camera package: the FreeLook camera's two axis inputs, which
// CamMovement sets. It moves no camera.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineFreeLook : MonoBehaviour
    {
        public AxisState m_XAxis, m_YAxis;
    }

    public struct AxisState
    {
        public float m_InputAxisValue;
    }
}
