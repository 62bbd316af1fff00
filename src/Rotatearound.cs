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
        Vector3 rotation;
        rotation.x = CrossPlatformInputManager.GetAxis("Mouse X");
        rotation.y = CrossPlatformInputManager.GetAxis("Mouse Y");
        rotation.z = 0;
        transform.RotateAround(target.transform.position, Vector3.up, rotation.x);
        transform.LookAt(target.transform);

    }
}
