using UnityEngine;

public class ApplyForces : MonoBehaviour {
  [System.Serializable]
  // Stores the info about a given thruster
  public class Thruster{
    // The location the thruster is applying force from
    public Transform location;

    // The position along the thrusters vector where it's applying the force
    public Transform force;

    // The particle system
    [HideInInspector]
    public ParticleSystem particleSystem;

    // How much power is being used?
    [HideInInspector]
    public float throttle;

    // Store system's originals
    [HideInInspector]
    public float originalStartSize, originalLifetime;
    [HideInInspector]
    public Color originalStartColor;

    // How powerful to make this thruster
    [HideInInspector]
    public float strength;
  }

  // The target to be pushed
  public Rigidbody target;

  // Define all the thrusters
  public Thruster[] thrusters;

  // Color to start the particle system as
  private Color minColor;

  // The speed that the thrusters' power goes away
  private float throttleChangeSpeed = 10f;

  void Awake(){
    minColor = Color.grey;
    
    // Setup all the thrusters
    foreach(Thruster t in thrusters){
      t.throttle = 0f;
      t.particleSystem = t.location.GetComponent<ParticleSystem>();
      t.originalLifetime = t.particleSystem.startLifetime;
      t.originalStartSize = t.particleSystem.startSize;
      t.originalStartColor = t.particleSystem.startColor;
    }
  }

  // Update is called once per frame
  void Update () {
    foreach(Thruster t in thrusters){
      // Throttle decays 5 units per second and is capped at 1.2 times the last strength; Lerp
      // clamps above 1, so effects saturate at throttle 1.
      t.throttle = Mathf.Clamp(t.throttle-(0.5f*Time.deltaTime*throttleChangeSpeed), 0f, t.strength*1.2f);

      // At zero throttle particles have zero lifetime, so the plume disappears while its size
      // bottoms out at 30%.
      t.particleSystem.startLifetime = Mathf.Lerp(0f, t.originalLifetime, t.throttle);
      t.particleSystem.startSize = Mathf.Lerp(t.originalStartSize*0.3f, t.originalStartSize, t.throttle);
      t.particleSystem.startColor = Color.Lerp(minColor, t.originalStartColor, t.throttle);
    }
  }

  // Apply some force to the given target
  public void ApplyForce(int[] nums, float strength, ForceMode mode=ForceMode.Force){
    foreach(int n in nums){
      Vector3 line = thrusters[n].force.position-thrusters[n].location.position;
      Vector3 pos = thrusters[n].location.position;

      target.AddForceAtPosition(line*strength, pos, mode);

      // Zero strength stores 1 so the throttle cap stays above 0 and the plume can still show.
      thrusters[n].strength = (strength == 0f?1f:strength);

      // Rises 10 per second while force is applied each frame, outpacing the 5-per-second decay in
      // Update.
      thrusters[n].throttle = Mathf.Clamp(thrusters[n].throttle+(1f*Time.deltaTime*throttleChangeSpeed), 0f, thrusters[n].strength*1.2f);
    }
  }
}
