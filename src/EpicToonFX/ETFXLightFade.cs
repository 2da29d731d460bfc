/*
 * Dims the Light on this object linearly to zero over life seconds, then removes the Light
 * component if killAfterLife is set. If there is no Light, it only logs a message.
 */
using UnityEngine;

namespace EpicToonFX
{
    public class ETFXLightFade : MonoBehaviour
    {
        [Header("Seconds to dim the light")]
        public float life = 0.2f;
        public bool killAfterLife = true;
        Light li;
        float initIntensity;

        void Start()
        {
            if (gameObject.GetComponent<Light>())
            {
                li = gameObject.GetComponent<Light>();
                initIntensity = li.intensity;
            }
            else
            {
                print("No light object found on " + gameObject.name);
            }
        }

        void Update()
        {
            if (gameObject.GetComponent<Light>())
            {
                // Each frame removes a share of the starting intensity. With intensity 2 and life
                // 0.2, a 0.02 s frame removes 0.2, so it reaches 0 after ten frames.
                li.intensity -= initIntensity * (Time.deltaTime / life);
                if (killAfterLife)
                {
                    if (li.intensity <= 0)
                    {
                        Destroy(gameObject.GetComponent<Light>());
                    }
                }
            }
        }
    }
}
