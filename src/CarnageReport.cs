/*
 * Shows the resources gained after a shop visit or battle, labels the report, and lets Tab toggle
 * a hidden panel. It reports menu open and close to GameManager, and it can also refresh the
 * gained and collected texts from GameManager's resource dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CarnageReport : MonoBehaviour
{
    public Text[] resourceGainedTexts, resourceCollectedTexts;
    public GameObject hidePanel;
    public Text title, gained;
    public AudioSource open, close;

	void Start ()
    {
        int[] changed;
        if (GameManager.instance != null)
        {
            changed = GameManager.instance.GetResourceChange();
        }
        else
        {
            // Without a GameManager, seven zero entries stand in, so every gained text reads zero.
            changed = new int[7];
        }

        string[] names = GameManager.GetResourceNames();

        // Texts, names and changes are paired by index, so names and changed need at least as many
        // entries as resourceGainedTexts.
        for (int i = 0; i < resourceGainedTexts.Length; i++)
        {
            resourceGainedTexts[i].text = names[i] + ": " + changed[i];
        }

        if (GameManager.instance != null)
        {
            // The kind of report depends on the significance of the current star: a shop visit
            // only adds "Shop", while a battle also adds Victory or Retreat to the title.
            if (GameManager.instance.stars[GameManager.instance.currentStar].significance == GameManager.Significance.Shop)
            {
                gained.text += "Shop";
            }
            else
            {
                gained.text += "Battle";
                if (GameManager.instance.WasVictory())
                {
                    title.text += "Victory";
                }
                else
                {
                    title.text += "Retreat";
                }
            }
        }
        else
        {
            gained.text += "Battle";
        }
    }
	
	void Update ()
    {
        // Tab works only once GameManager reports itself initialized.
        if (GameManager.instance != null && GameManager.instance.IsInitilized())
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                // The sound and the menu notice depend on the panel's state before the toggle, so
                // an open panel plays close and reports MenuClosed.
                if (hidePanel.activeSelf)
                {
                    close.Play();
                    GameManager.instance.MenuClosed();
                }
                else
                {
                    open.Play();
                    GameManager.instance.MenuOpened();
                }
                hidePanel.SetActive(!hidePanel.activeSelf);
            }
        }
    }

    public void CarnageReportOpened()
    {
        GameManager.instance.MenuOpened();
    }

    public void CarnageReportClosed()
    {
        GameManager.instance.MenuClosed();
        GameManager.instance.CarnageReportClosed();
    }

    public void UpdateGained(Dictionary<GameManager.Significance, int>.ValueCollection resources)
    {
        string[] names = GameManager.GetResourceNames();
        int i = 0;
        // The value enumerated at position i gets the i-th name, so the dictionary's enumeration
        // order must match GetResourceNames.
        foreach (int value in resources)
        {
            resourceGainedTexts[i].text = names[i] + ": " + value;
            i++;
        }
    }

    public void UpdateCollected(Dictionary<GameManager.Significance, int>.ValueCollection resources)
    {
        string[] names = GameManager.GetResourceNames();
        int i = 0;
        foreach (int value in resources)
        {
            resourceCollectedTexts[i].text = names[i] + ": " + value;
            i++;
        }
    }
}
