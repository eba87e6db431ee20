/*
 * Runs repeated escort runs as a phase machine once StartObjective is called: announce, wait 3 s,
 * spawn escortTarget at escortSafe, fly it to escortWait, hold 15 s, fly it back and destroy it,
 * counting one completed escort. Between runs it waits 5 s and restarts until escortsCompleted
 * reaches numEscorts, then calls FinishObjective. Separately, attackGroup waves spawn every
 * attackTime seconds, and a show-then-fade of the objectives display runs through the
 * GameController.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveEscort : AbstractObjective {
  private GameController controller;

  private GameObject[] indicators;

  private GameObject curEscort;

  /// <summary>
  /// Phases 0 to 4 are the stages of one run; 5 and above means between runs or done.
  /// </summary>
  private int escortPhase = 0;
  private int escortsCompleted = 0;
  private int escortsFailed = 0;

  public GameObject[] attackGroup;
  public Vector3[] attackPositions;

  public GameObject defendTarget;
  public GameObject escortTarget;
  public GameObject escortSafe;
  public GameObject escortWait;

  private bool started = false;
  private bool starting = false;
  private bool finished = false;

  private float escortTimer;
  private float visTime;
  private float fadeTime;
  private float attackTimer;
  
  public float visibleTime = 4f;
  public float fadingTime = 4f;
  /// <summary>
  /// Seconds between attack waves; the first wave comes attackTime seconds after StartObjective.
  /// </summary>
  public float attackTime = 30f;
  
  public float scaler = 1f;

  public float defDis = 1000f;

  public int numEscorts = 1;
	
  // Use this for initialization
  void Start () {
    controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

    visTime = visibleTime;
    fadeTime = fadingTime;
  }
  
  // Update is called once per frame
  void Update () {
    if(started){
      // Go through all the phases
      if(escortPhase == 0){
        escortPhase++;
        // Phase 0 lasts a single frame: it announces the transport and arms a 3 s delay before the
        // spawn.
        escortTimer = 3f;
        print("Entering Phase "+escortPhase);
        controller.SetMessage("New Transport Arriving", Color.green);
      }else if(escortPhase == 1){
        if(escortTimer > 0){
          escortTimer -= Time.deltaTime;
        }else{
          escortPhase++;
          curEscort = Instantiate(escortTarget, escortSafe.transform.position, escortSafe.transform.rotation) as GameObject;
          print("Entering Phase "+escortPhase);
        }
      }else if(escortPhase == 2){
        // FromToRotation from forward gives a heading toward escortWait; RotateTowards turns at 20
        // degrees per second while MoveTowards moves at 30 units per second.
        curEscort.transform.rotation = Quaternion.RotateTowards(curEscort.transform.rotation, Quaternion.FromToRotation(Vector3.forward, escortWait.transform.position - curEscort.transform.position), Time.deltaTime*20f);
        curEscort.transform.position = Vector3.MoveTowards(curEscort.transform.position, escortWait.transform.position, Time.deltaTime*30f);

        // Arriving within 1 unit starts the 15 s hold of phase 3.
        if(Vector3.Distance(curEscort.transform.position, escortWait.transform.position) < 1f){
          escortPhase++;
          escortTimer = 15f;

          print("Entering Phase "+escortPhase);
        }
      }else if(escortPhase == 3){
        // During the hold the transport only turns toward escortSafe, at 10 degrees per second.
        curEscort.transform.rotation = Quaternion.RotateTowards(curEscort.transform.rotation, Quaternion.FromToRotation(Vector3.forward, escortSafe.transform.position - curEscort.transform.position), Time.deltaTime*10f);
        
        if(escortTimer > 0){
          escortTimer -= Time.deltaTime;
        }else{
          escortPhase++;
          print("Entering Phase "+escortPhase);
        }
      }else if(escortPhase == 4){
        curEscort.transform.rotation = Quaternion.RotateTowards(curEscort.transform.rotation, Quaternion.FromToRotation(Vector3.forward, escortSafe.transform.position - curEscort.transform.position), Time.deltaTime*20f);
        curEscort.transform.position = Vector3.MoveTowards(curEscort.transform.position, escortSafe.transform.position, Time.deltaTime*30f);

        if(Vector3.Distance(curEscort.transform.position, escortSafe.transform.position) < 1f){
          // Reaching escortSafe counts the escort, then the transport is destroyed and a 5 s gap
          // before the next run is armed.
          escortsCompleted++;
          curEscort.GetComponent<Rigidbody>().velocity = Vector3.zero;
          
          escortTimer = 5f;

          escortPhase++;
          Destroy(curEscort);

          print("Entering Phase "+escortPhase);
        }
      }else if(GetPercentCompletion() >= 1f){
        FinishObjective();
      }else if(escortTimer > 0){ // Wait for next run
        escortTimer -= Time.deltaTime;
      }else{ // Restart process
        escortPhase = 0;
      }

      // Attack waves follow this timer whenever started is true, including after the objective
      // finishes.
      if(attackTimer > 0){
        attackTimer -= Time.deltaTime;
      }else{
        int pos = 0;
        foreach(GameObject e in attackGroup){
          // attackPositions is indexed in step with attackGroup, so it needs at least as many
          // entries; each attacker faces defendTarget and gets the Player's position at spawn time
          // as moveTarget.
          GameObject attacker = Instantiate(e, attackPositions[pos], Quaternion.LookRotation(defendTarget.transform.position - attackPositions[pos])) as GameObject;
          attacker.GetComponent<EnemyAI>().moveTarget = GameObject.FindGameObjectWithTag("Player").transform.position;
          pos++;
        }

        controller.SetMessage("Hostiles approaching", Color.red);

        attackTimer = attackTime;
      }
    }

    if(starting){
      if(visTime > 0){
        visTime -= Time.deltaTime;
      }else if(fadeTime > 0){
        fadeTime -= Time.deltaTime;
        controller.SetObjectivesAlpha(fadeTime/fadingTime);
      }else{
        starting = false;
        controller.ToggleObjectives(false);
        controller.SetObjectivesAlpha(1f);
      }
    }
  }

  public override void StartObjective(){
    started = true;
    starting = true;
    attackTimer = attackTime;
  }

  public override void StopFade(){
    if(starting){
      starting = false;

      controller.SetObjectivesAlpha(1f);

      if(visTime > 0){
        controller.ToggleObjectives(false);
      }
    }
  }
  
  public override float GetPercentCompletion(){
    // With numEscorts 2 and 1 completed this gives 0.5.
    return (float)escortsCompleted/numEscorts;
  }

  public override string GetCompletionString (){
    return ""+escortsCompleted+"/"+numEscorts;
  }

  public override void FinishObjective (){
    finished = true;
  }
        
  /// <summary>
  /// Returns only the flag that FinishObjective sets; the completion ratio is not rechecked here.
  /// </summary>
  public override bool ObjectiveFinished (){
    return finished;
  }

  public override void SetFactions(GameManager.Owner[] factions){
    
  }
}
