using UnityEngine;
using UnityEngine.UI;

public class EnterSystem : MonoBehaviour
{
    public GameObject victoryPanel;

    private string currentSystem;

    void Start()
    {

    }

    void Update()
    {

    }

    public void LookAtSystem(string designation)
    {
        currentSystem = designation;
    }

    public void StopLookingAtSystem()
    {
        // An empty string means no system is currently looked at.
        currentSystem = string.Empty;
    }

    public string GetCurrentSystem()
    {
        return currentSystem;
    }

    public void Buttoned()
    {
        // Passes whatever was last looked at, including the empty string.
        GameManager.instance.EnterSystem(currentSystem);
    }

    public void ReturnToMainMenu()
    {
        Application.LoadLevel("Main Menu");
    }
}
