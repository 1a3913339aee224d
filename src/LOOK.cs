using UnityEngine;

/// <summary>
/// This is a billboard that needs an object named "Main Camera" when Start runs.
/// </summary>
public class LOOK : MonoBehaviour
{
    private GameObject CAM;
    // Start is called before the first frame update
    void Start()
    {
        CAM = GameObject.Find("Main Camera");
    }

    // Update is called once per frame
    void Update()
    {
        transform.LookAt(CAM.transform);
    }
}
