/*
 * Runs the defense-allocation panel for a system under attack. OpenMenu fills three attacker
 * sliders from the attacking faction and three defense sliders capped by the Neutral faction's
 * resources. While the panel is active, Update relabels the defense sliders each frame and
 * recomputes the chance to defend from all six values. Confirmed sends the three defense values to
 * GameManager.DoneAllocating. OpenMenu and Confirmed both use the manager reference that Start
 * sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class Allocation : MonoBehaviour
{
    public Text title, defenseText;
    public Slider slider1, slider2, slider3, slider4, slider5, slider6;
    public GameObject panel;

    private GameManager manager;
    private GameManager.Owner curOwner;

    /// <summary>
    /// Start caches GameManager.instance; manager stays null if no instance exists yet.
    /// </summary>
    void Start()
    {
        if (GameManager.instance != null)
        {
            manager = GameManager.instance;
        }
    }

    void Update()
    {
        if (panel.activeSelf)
        {
            // Only the three defense sliders are relabelled each frame; the attacker labels are
            // written once, in OpenMenu.
            slider4.GetComponentInChildren<Text>().text = GameManager.GetResourceName(GameManager.Significance.Attack3, false) + ": " + slider4.value;
            slider5.GetComponentInChildren<Text>().text = GameManager.GetResourceName(GameManager.Significance.Defense1, false) + ": " + slider5.value;
            slider6.GetComponentInChildren<Text>().text = GameManager.GetResourceName(GameManager.Significance.Defense2, false) + ": " + slider6.value;

            float attack = slider1.value + slider2.value + slider3.value;
            float defend = slider4.value + slider5.value + slider6.value;
            float total = attack + defend;
            // The chance starts at one half when both sides are equal and moves by 0.75 times the
            // share of the difference in the total. For example, attack 4 and defend 6 give total
            // 10 and (10 + 2 * 1.5) / 20 = 0.65, shown as 65%.
            float chance = Mathf.Clamp01((total + (defend - attack) * 1.5f) / (total * 2));

            defenseText.text = "Chance to successfully defend: " + Mathf.RoundToInt(chance * 100) + "%";
        }
    }

    public void OpenMenu(GameManager.Owner faction, string designation)
    {
        panel.SetActive(true);

        // curOwner is stored so that Confirmed reports the allocation for the faction this menu
        // was opened with.
        curOwner = faction;
        title.text = "System " + designation + " is under attack";
        // Each slider's maxValue is set before its value, so Unity clamps the allocated amount to
        // the faction's current resources.
        slider1.maxValue = manager.GetFaction(faction).resources[GameManager.Significance.Attack1];
        slider2.maxValue = manager.GetFaction(faction).resources[GameManager.Significance.Attack2];
        slider3.maxValue = manager.GetFaction(faction).resources[GameManager.Significance.Attack3];
        slider1.value = manager.GetFaction(faction).resourcesAllocated[GameManager.Significance.Attack1];
        slider2.value = manager.GetFaction(faction).resourcesAllocated[GameManager.Significance.Attack2];
        slider3.value = manager.GetFaction(faction).resourcesAllocated[GameManager.Significance.Attack3];
        slider1.GetComponentInChildren<Text>().text = GameManager.GetResourceName(GameManager.Significance.Attack1, false) + ": " + slider1.value;
        slider2.GetComponentInChildren<Text>().text = GameManager.GetResourceName(GameManager.Significance.Attack2, false) + ": " + slider2.value;
        slider3.GetComponentInChildren<Text>().text = GameManager.GetResourceName(GameManager.Significance.Attack3, false) + ": " + slider3.value;

        // The defense limits come from the Neutral faction, whatever faction is attacking.
        slider4.maxValue = manager.GetFaction(GameManager.Owner.Neutral).resources[GameManager.Significance.Attack3];
        slider5.maxValue = manager.GetFaction(GameManager.Owner.Neutral).resources[GameManager.Significance.Defense1];
        slider6.maxValue = manager.GetFaction(GameManager.Owner.Neutral).resources[GameManager.Significance.Defense2];
        slider4.value = manager.GetFaction(faction).resourcesAllocated[GameManager.Significance.Attack1];
        slider5.value = manager.GetFaction(faction).resourcesAllocated[GameManager.Significance.Attack2];
        slider6.value = manager.GetFaction(faction).resourcesAllocated[GameManager.Significance.Attack3];
    }

    /// <summary>
    /// Arguments 0, 1 and 2 step the three defense sliders; any other value does nothing. The
    /// slider clamps at its own limits.
    /// </summary>
    public void IncrementSlider(int slider)
    {
        switch (slider)
        {
            case 0:
                slider4.value++;
                break;
            case 1:
                slider5.value++;
                break;
            case 2:
                slider6.value++;
                break;
        }
    }

    public void DecrementSlider(int slider)
    {
        switch (slider)
        {
            case 0:
                slider4.value--;
                break;
            case 1:
                slider5.value--;
                break;
            case 2:
                slider6.value--;
                break;
        }
    }

    public void Confirmed()
    {
        // Slider values are truncated to int and passed in the order slider4, slider5, slider6.
        manager.DoneAllocating(curOwner, new int[] { (int)slider4.value, (int)slider5.value, (int)slider6.value });
    }
}
