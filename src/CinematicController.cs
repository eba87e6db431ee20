using UnityEngine;

public class CinematicController : MonoBehaviour
{
    public Camera mainCamera;
    public Camera[] cameras;

    public float maxDis, maxVel, rotSmooth;
    
    private float maxRot, minRot;
    private int index;

	// Use this for initialization
	void Start ()
    {
        Camera.SetupCurrent(mainCamera);
        index = 0;
	}
	
	// Update is called once per frame
	void Update ()
    {
        #region Smooth Rotation
        // minRot ramps up toward maxRot, so turning starts slow after each switch and speeds up.
        if (minRot < maxRot)
        {
            minRot += rotSmooth * Time.deltaTime;
        }
        #endregion

        // Move towards camera position
        mainCamera.GetComponent<Rigidbody>().velocity += Vector3.ClampMagnitude(cameras[index].transform.position - mainCamera.transform.position, maxVel);
        // Velocity accumulates each frame and is then capped at maxVel.
        mainCamera.GetComponent<Rigidbody>().velocity = Vector3.ClampMagnitude(mainCamera.GetComponent<Rigidbody>().velocity, maxVel);

        // Turn towards camera rotation
        mainCamera.transform.rotation = Quaternion.RotateTowards(mainCamera.transform.rotation, cameras[index].transform.rotation, minRot * Time.deltaTime);

        // The arrival radius scales with frame time, so it is larger at low frame rates.
        if (Vector3.Distance(mainCamera.transform.position, cameras[index].transform.position) < maxDis * Time.deltaTime)
        {
            index++;
            // Wraps to the first camera after the last; cameras must not be empty.
            if (index == cameras.Length)
            {
                index = 0;
            }

            #region Setting up Smooth Rotation
            minRot = 0; // Reset

            // The closer the rotations are, the faster the times get called
            // So this makes it so that the target rotation is equidistant time wise and values are normalized
            float dot = Quaternion.Dot(mainCamera.transform.rotation, cameras[index].transform.rotation);
            // Dividing by the absolute dot raises the rate when rotations differ more; a dot of 0
            // divides by zero.
            maxRot = Mathf.Sqrt(maxDis * Vector3.Distance(mainCamera.transform.position, cameras[index].transform.position)) / Mathf.Max(dot, -dot);
            #endregion
        }
	}
}
