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
        // Passes the designation without its sector prefix ("A-12" gives "12"), as StarController
        // does; the empty string still enters nothing.
        GameManager.instance.EnterSystem(currentSystem?.Substring(currentSystem.IndexOf('-') + 1));
    }

    public void ReturnToMainMenu()
    {
        Application.LoadLevel("Main Menu");
    }
}
