/*
 * Removes its object as soon as any of its rays finds something with trackTag within distance.
 */
using UnityEngine;

public class Tracking : MonoBehaviour {
    public string trackTag;
    public float damage;
    public float distance;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Casts 75 rays, combining weights of -2 to 2 on up and right with -1 to 1 on forward. Ray
        // normalizes each direction, so every ray reaches the same distance.
        for (int i = -2; i <= 2; ++i)
        {
            for (int j = -2; j <= 2; ++j)
            {
                for (int k = -1; k <= 1; ++k)
                {
                    Ray ray = new Ray(transform.position, transform.up * i + transform.right * j + transform.forward * k);
                    RaycastHit hit = new RaycastHit();
                    if (Physics.Raycast(ray, out hit, distance))
                    {
                        if (hit.transform.tag.Equals(trackTag))
                        {
                            print("Near Something");
                            Destroy(gameObject);
                            return;
                        }
                    }
                }
            }
        }
	}
}
