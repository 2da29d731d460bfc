/*
 * Spins the object each frame by rotateVector, in local or world space depending on rotateSpace.
 */
using UnityEngine;

namespace EpicToonFX
{
    public class ETFXRotation : MonoBehaviour
    {
        [Header("Rotate axises by degrees per second")]
        public Vector3 rotateVector = Vector3.zero;

        public spaceEnum rotateSpace;

        public enum spaceEnum
        {
            Local,
            World
        }

        void Start()
        {

        }

        void Update()
        {
            if (rotateSpace == ETFXRotation.spaceEnum.Local)
            {
                // Scaling by deltaTime makes the rate degrees per second, so (0, 90, 0) turns a
                // quarter turn each second.
                transform.Rotate(rotateVector * Time.deltaTime);
            }
            if (rotateSpace == ETFXRotation.spaceEnum.World)
            {
                transform.Rotate(rotateVector * Time.deltaTime, Space.World);
            }
        }

    }
}
