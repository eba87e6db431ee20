/*
 * Declares a target and its escort, but every objective override here does nothing or returns a
 * fixed value: completion 0, a null completion string and ObjectiveFinished always true.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveEliminateTarget : AbstractObjective {

  public GameObject target;
  public GameObject[] escort;

	// Use this for initialization
	void Start () {
    
	}
	
	// Update is called once per frame
	void Update () {
	
	}

  public override void StartObjective(){
    
  }

  public override void StopFade(){
    
  }
  
  public override float GetPercentCompletion(){
    return 0f;
  }

  public override string GetCompletionString (){
    return null;
  }

  public override void FinishObjective (){
    
  }
        
  public override bool ObjectiveFinished (){
    return true;
  }

  public override void SetFactions(GameManager.Owner[] factions){

  }
}
