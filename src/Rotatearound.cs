using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class Rotatearound : MonoBehaviour
{
    public GameObject target;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Orbits around the target on the horizontal plane by the Mouse X axis, then turns to keep
        // facing it.
        transform.RotateAround(target.transform.position, Vector3.up, CrossPlatformInputManager.GetAxis("Mouse X"));
        transform.LookAt(target.transform);

    }
}
