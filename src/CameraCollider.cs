/*
 * Each frame eases the local position toward defaultPosition, adding colPos only while
 * insideCollider is set, and eases the local rotation toward defaultRotation, closing
 * Time.deltaTime*delta of each gap.
 */
using UnityEngine;

public class CameraCollider : MonoBehaviour {
  public Vector3 defaultPosition;
  public Vector3 defaultRotation;
  private Vector3 colPos = Vector3.zero;

  public float delta;
  private bool insideCollider;

  void Update(){
    Vector3 pos = defaultPosition+colPos*(insideCollider ? 1 : 0);
    transform.localPosition = Vector3.Lerp(transform.localPosition, pos, Time.deltaTime*delta);
    transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(defaultRotation), Time.deltaTime*delta);
  }
}
