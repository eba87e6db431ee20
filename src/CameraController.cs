/*
 * While a target is set, keeps this object on the target and eases its rotation toward the
 * target's rotation.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
  public Camera cam;
  public GameObject target;
  public float smoothing;
  
  // Update is called once per frame
  void Update () {
    if(target != null){
      // Lerp starts at the target, so smoothing*deltaTime/10 is the share of the old offset kept:
      // smoothing 5 at 60 fps keeps about 0.8%.
      transform.position = Vector3.Lerp(target.transform.position, transform.position, smoothing*Time.deltaTime/10);
      
      transform.rotation = Quaternion.Lerp(transform.rotation, target.transform.rotation, smoothing*Time.deltaTime);
    }
  }
}
