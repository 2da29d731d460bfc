using UnityEngine;

/// <summary>
/// Auto camera config.
/// </summary>
[AddComponentMenu("BoneCracker Games/Realistic Car Controller/Camera/Auto Camera Config")]
public class RCC_CameraConfig : MonoBehaviour {

    /// <summary>
    /// Combined bounds.
    /// </summary>
    private Bounds combinedBounds;

    /// <summary>
    /// Automatic.
    /// </summary>
    public bool automatic = true;

    /// <summary>
    /// Distance.
    /// </summary>
    public float distance = 10f;

    /// <summary>
    /// Height.
    /// </summary>
    public float height = 5f;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake () {

        if (automatic) {
            
            // Renderer bounds are world-space axis-aligned boxes, so the car is measured
            // unrotated; otherwise a yawed car reports a larger extent and the camera sits too
            // far.
            Quaternion rot = transform.rotation; transform.rotation = Quaternion.identity;

            distance = MaxBoundsExtent (transform);
            // Example: a largest half-extent of 2.5 gives distance 3 and height 1.25.
            distance *= 1.2f;

            height = MaxBoundsExtent (transform);
            height *= .5f;

            // Keeps small vehicles from getting a camera lower than one unit.
            if (height < 1f)
                height = 1f;

            transform.rotation = rot;

        }

    }

    /// <summary>
    /// Sets the camera settings.
    /// </summary>
    public void SetCameraSettings() {

        RCC_Camera RCCCam = FindObjectOfType<RCC_Camera>();

        // Without a vehicle camera in the scene, nothing is applied.
        if (!RCCCam)
            return;

        RCCCam.TPSDistance = distance;
        RCCCam.TPSHeight = height;

    }

    /// <summary>
    /// Gets the bounds extent.
    /// </summary>
    /// <returns>The bounds extent.</returns>
    /// <param name="obj">Object.</param>
    public static float MaxBoundsExtent(Transform obj) {

        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
        Bounds combinedBounds = new Bounds();
        bool hasBounds = false;

        //Encapsulate for all renderers
        foreach (Renderer renderer in renderers)
        {
            // Trails and particles are skipped because their bounds follow emitted effects, not
            // the car body.
            if (renderer is TrailRenderer) continue;
            if (renderer is ParticleSystemRenderer) continue;
            // Seeding from the first renderer avoids a default Bounds at the origin stretching the
            // box; with no usable renderers the result stays zero.
            if (!hasBounds)
            {
                hasBounds = true;
                combinedBounds = renderer.bounds;
            }
            else
            {
                combinedBounds.Encapsulate(renderer.bounds);
            }
        }

        return Mathf.Max(combinedBounds.extents.x, combinedBounds.extents.y, combinedBounds.extents.z);
    }

}
