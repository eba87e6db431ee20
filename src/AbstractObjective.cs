/*
 * Base type for one mission objective. GameController starts objectives in sequence, reads their
 * completion each frame, and moves on when ObjectiveFinished turns true.
 */
using UnityEngine;

public abstract class AbstractObjective : MonoBehaviour
{
	public string objectiveName;
	public string objectiveDescription;
	/// <summary>
	/// Subclasses supply these display settings; GameController itself only reads objectiveName and
	/// objectiveDescription.
	/// </summary>
	public GameObject objectiveImage;
	public float imageRenderDis;
    public Color borderColor;
    public Color innerColor;

	public abstract void StartObjective();
    public abstract void StopFade();
    public abstract float GetPercentCompletion();
	public abstract string GetCompletionString();
	public abstract void FinishObjective();
	public abstract bool ObjectiveFinished();
    public abstract void SetFactions(GameManager.Owner[] factions);
}
