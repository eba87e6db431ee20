/*
 * Follows up to four configured enemy groups and treats a group as eliminated when each member is
 * destroyed or reports isDead; progress is eliminated groups out of non-empty groups. Start nulls
 * empty groups, counts the rest and makes an indicator copy for each. Once StartObjective is
 * called, Update clears fallen members, places each live group's indicator at its survivors'
 * centre and sizes it by camera distance. StartObjective also starts a timed show-then-fade of the
 * objectives display via the GameController, and StopFade can end it early.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveEliminateHostilesSpawned : AbstractObjective {
  private GameController controller;

  /// <summary>
  /// Four indicator slots, slot k for group k+1; a slot stays null when its group was empty, and no
  /// code then reads it.
  /// </summary>
  private GameObject[] indicators;

  private Transform cam;

  private int numGroups;
  private int groupsEliminated;

  /// <summary>
  /// started switches on group tracking; starting stays true only for the show-then-fade display
  /// sequence.
  /// </summary>
  private bool started = false;
  private bool starting = false;
  private bool finished = false;

  /// <summary>
  /// Countdowns seeded from visibleTime and fadingTime and spent once by the display sequence.
  /// </summary>
  private float visTime;
  private float fadeTime;
  
  public float visibleTime = 4f;
  public float fadingTime = 4f;
  
  /// <summary>
  /// At a camera distance of defDis an indicator has scale scaler, and the scale is proportional to
  /// distance.
  /// </summary>
  public float scaler = 1f;

  public float defDis = 1000f;

  public GameObject[] group1;
  public GameObject[] group2;
  public GameObject[] group3;
  public GameObject[] group4;

  // Use this for initialization
  void Start () {
    controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponentInChildren<Camera>().transform;
    
    numGroups = 0;
    groupsEliminated = 0;

    // Nulling an empty group makes indicator creation, Update and SetFactions skip it, and
    // numGroups counts only the others: lengths 2, 4, 0, 0 give numGroups 2.
    if(group1.Length > 0){
      numGroups++;
    }else{
      group1 = null;
    }

    if(group2.Length > 0){
      numGroups++;
    }else{
      group2 = null;
    }

    if(group3.Length > 0){
      numGroups++;
    }else{
      group3 = null;
    }

    if(group4.Length > 0){
      numGroups++;
    }else{
      group4 = null;
    }
    
    visTime = visibleTime;
    fadeTime = fadingTime;

    indicators = new GameObject[4];

    if(group1 != null){
      indicators[0] = Instantiate(objectiveImage) as GameObject;
      // Images named with "Outside" get borderColor; all other child Images get innerColor.
      foreach(Image im in indicators[0].GetComponentsInChildren<Image>()){
        if(im.name.Contains("Outside")){
          im.color = borderColor;
        }else{
          im.color = innerColor;
        }
      }
    }
    if(group2 != null){
      indicators[1] = Instantiate(objectiveImage) as GameObject;
      foreach(Image im in indicators[1].GetComponentsInChildren<Image>()){
        if(im.name.Contains("Outside")){
          im.color = borderColor;
        }else{
          im.color = innerColor;
        }
      }
    }
    if(group3 != null){
      indicators[2] = Instantiate(objectiveImage) as GameObject;
      foreach(Image im in indicators[2].GetComponentsInChildren<Image>()){
        if(im.name.Contains("Outside")){
          im.color = borderColor;
        }else{
          im.color = innerColor;
        }
      }
    }
    if(group4 != null){
      indicators[3] = Instantiate(objectiveImage) as GameObject;
      foreach(Image im in indicators[3].GetComponentsInChildren<Image>()){
        if(im.name.Contains("Outside")){
          im.color = borderColor;
        }else{
          im.color = innerColor;
        }
      }
    }
  }
  
  // Update is called once per frame
  void Update () {
    if(started){
      if(group1 != null){
        // membersGone is rebuilt every frame; slots nulled earlier are counted again, and Unity's
        // == override makes destroyed objects compare equal to null.
        int numMembers = group1.Length;
        int membersGone = 0;
        for(int i = 0; i < group1.Length; i++){
          if(group1[i] == null || group1[i].GetComponent<EnemyController>().isDead){
            group1[i] = null;
            membersGone++;
          }
        }

        // When every member is gone the group becomes null, so this block never runs for it again
        // and groupsEliminated is incremented once per group.
        if(membersGone == numMembers){
          group1 = null;
          groupsEliminated++;
        }

        // A hidden objectives display, or a group eliminated this frame, sends control to the else
        // branch, which hides the indicator; after elimination it is never shown again.
        if(group1 != null && controller.IsObjectiveVisible()){
          Vector3 middle = Vector3.zero;

          foreach(GameObject go in group1){
            if(go == null) continue;
            middle += go.transform.position;
          }

          // Mean of the surviving positions; the count is above zero because an emptied group is
          // already null. Survivors at (2,0,0), (4,0,0), (6,0,0) give (4,0,0).
          middle /= (numMembers-membersGone);

          indicators[0].transform.position = middle;
          // The camera-to-indicator direction becomes the indicator's forward axis, pointing it
          // away from the camera along the line of sight.
          indicators[0].transform.rotation = Quaternion.LookRotation(indicators[0].transform.position-cam.position);

          float cDist = Vector3.Distance(cam.position, indicators[0].transform.position);
          // Distance-proportional scale offsets perspective shrinking: 2000 units away with defDis
          // 1000 and scaler 1 gives (2, 2, 0), z being 0 from the Vector2 conversion.
          indicators[0].transform.localScale = (new Vector2(cDist, cDist)/defDis)*scaler;

          // Shown only when the centre lies more than 200 units from the camera.
          indicators[0].SetActive(Vector3.Distance(cam.position, indicators[0].transform.position) > 200f);
        }else{
          indicators[0].SetActive(false);
        }
      }

      if(group2 != null){
        int numMembers = group2.Length;
        int membersGone = 0;
        for(int i = 0; i < group2.Length; i++){
          if(group2[i] == null || group2[i].GetComponent<EnemyController>().isDead){
            group2[i] = null;
            membersGone++;
          }
        }

        if(membersGone == numMembers){
          group2 = null;
          groupsEliminated++;
        }

        if(group2 != null && controller.IsObjectiveVisible()){
          Vector3 middle = Vector3.zero;

          foreach(GameObject go in group2){
            if(go == null) continue;
            middle += go.transform.position;
          }

          middle /= (numMembers-membersGone);

          indicators[1].transform.position = middle;
          indicators[1].transform.rotation = Quaternion.LookRotation(indicators[1].transform.position-cam.position);

          float cDist = Vector3.Distance(cam.position, indicators[1].transform.position);
          indicators[1].transform.localScale = (new Vector2(cDist, cDist)/defDis)*scaler;

          indicators[1].SetActive(Vector3.Distance(cam.position, indicators[1].transform.position) > 200f);
        }else{
          indicators[1].SetActive(false);
        }
      }

      if(group3 != null){
        int numMembers = group3.Length;
        int membersGone = 0;
        for(int i = 0; i < group3.Length; i++){
          if(group3[i] == null || group3[i].GetComponent<EnemyController>().isDead){
            group3[i] = null;
            membersGone++;
          }
        }

        if(membersGone == numMembers){
          group3 = null;
          groupsEliminated++;
        }

        if(group3 != null && controller.IsObjectiveVisible()){
          Vector3 middle = Vector3.zero;

          foreach(GameObject go in group3){
            if(go == null) continue;
            middle += go.transform.position;
          }

          middle /= (numMembers-membersGone);

          indicators[2].transform.position = middle;
          indicators[2].transform.rotation = Quaternion.LookRotation(indicators[2].transform.position-cam.position);

          float cDist = Vector3.Distance(cam.position, indicators[2].transform.position);
          indicators[2].transform.localScale = (new Vector2(cDist, cDist)/defDis)*scaler;

          indicators[2].SetActive(Vector3.Distance(cam.position, indicators[2].transform.position) > 200f);
        }else{
          indicators[2].SetActive(false);
        }
      }

      if(group4 != null){
        int numMembers = group4.Length;
        int membersGone = 0;
        for(int i = 0; i < group4.Length; i++){
          if(group4[i] == null || group4[i].GetComponent<EnemyController>().isDead){
            group4[i] = null;
            membersGone++;
          }
        }

        if(membersGone == numMembers){
          group4 = null;
          groupsEliminated++;
        }

        if(group4 != null && controller.IsObjectiveVisible()){
          Vector3 middle = Vector3.zero;

          foreach(GameObject go in group4){
            if(go == null) continue;
            middle += go.transform.position;
          }

          middle /= (numMembers-membersGone);

          indicators[3].transform.position = middle;
          indicators[3].transform.rotation = Quaternion.LookRotation(indicators[3].transform.position-cam.position);

          float cDist = Vector3.Distance(cam.position, indicators[3].transform.position);
          indicators[3].transform.localScale = (new Vector2(cDist, cDist)/defDis)*scaler;

          indicators[3].SetActive(Vector3.Distance(cam.position, indicators[3].transform.position) > 200f);
        }else{
          indicators[3].SetActive(false);
        }
      }
    }

    // Display sequence: full opacity for visibleTime seconds, then alpha fadeTime/fadingTime (0.5
    // halfway through a 4 s fade), then the display is hidden and alpha set back to 1 so its next
    // showing is opaque.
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

  /// <summary>
  /// Starts group tracking and the show-then-fade display sequence; before this call Update does
  /// neither.
  /// </summary>
  public override void StartObjective(){
    started = true;
    starting = true;
  }

  /// <summary>
  /// Cuts the display sequence short and sets alpha back to 1; the display is hidden only when the
  /// visible period was still running, so stopping during the fade leaves it visible and opaque.
  /// </summary>
  public override void StopFade(){
    if(starting){
      starting = false;

      controller.SetObjectivesAlpha(1f);

      if(visTime > 0){
        controller.ToggleObjectives(false);
      }
    }
  }
  
  /// <summary>
  /// Eliminated over non-empty groups: 3 of 4 gives 0.75; with zero groups, 0f/0 is NaN.
  /// </summary>
  public override float GetPercentCompletion(){
    return (float)groupsEliminated/numGroups;
  }

  /// <summary>
  /// Produces text such as "3/4".
  /// </summary>
  public override string GetCompletionString (){
    return ""+groupsEliminated+"/"+numGroups;
  }

  public override void FinishObjective (){
    finished = true;
  }
        
  /// <summary>
  /// finished is recomputed from the ratio on every call, overriding whatever FinishObjective set;
  /// a NaN ratio is never &gt;= 1f.
  /// </summary>
  public override bool ObjectiveFinished (){
    finished = GetPercentCompletion() >= 1f;
    return finished;
  }

  /// <summary>
  /// Group k+1 takes factions[k]; only non-empty groups read an entry, so the array must reach the
  /// highest non-empty group.
  /// </summary>
  public override void SetFactions(GameManager.Owner[] factions){
    if(group1 != null){
      foreach(GameObject e in group1){
        e.GetComponent<EnemyController>().SetFaction(factions[0]);
      }
    }

    if(group2 != null){
      foreach(GameObject e in group2){
        e.GetComponent<EnemyController>().SetFaction(factions[1]);
      }
    }

    if(group3 != null){
      foreach(GameObject e in group3){
        e.GetComponent<EnemyController>().SetFaction(factions[2]);
      }
    }

    if(group4 != null){
      foreach(GameObject e in group4){
        e.GetComponent<EnemyController>().SetFaction(factions[3]);
      }
    }
  }
}
