using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public GameObject followableObject;
    public float cameraOffsetX;
    public float cameraOffsetY;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (followableObject != null)
        {
            // A z of -10 keeps the camera in front of the 2D scene, so the followed object stays
            // visible.
            transform.position = followableObject.transform.position + new Vector3(cameraOffsetX, cameraOffsetY, -10);
        }
    }
}
