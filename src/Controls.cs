/*
 * Fills the controls panel with the combat bindings from InputKey. The first frame the panel is
 * active, it gathers the child texts and buttons by object name. Once InputKey.instance exists, it
 * writes the action names once and then rewrites the keyboard and controller labels while the
 * panel is open.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Controls : MonoBehaviour
{
    public GameObject controlsPanel;
    private List<Text> names;
    private List<Button> keyboardButtons, controllerButtons;

    private InputKey inputKey;
    private bool done = false;

    void Start()
    {

    }

    void Update()
    {
        // The gathering runs once, on the first frame the panel is active. The lists keep the
        // order that GetComponentsInChildren returns, and that order decides which text or button
        // gets which entry.
        if (!done && controlsPanel.activeSelf)
        {
            names = new List<Text>();
            keyboardButtons = new List<Button>();
            controllerButtons = new List<Button>();
            foreach (Text txt in controlsPanel.GetComponentsInChildren<Text>())
            {
                if (txt.name.Equals("Control Text"))
                {
                    names.Add(txt);
                }
            }

            foreach (Button btn in controlsPanel.GetComponentsInChildren<Button>())
            {
                // Only children named exactly "Keyboard" or "Controller" are collected; other
                // buttons are ignored.
                if (btn.name.Equals("Keyboard"))
                {
                    keyboardButtons.Add(btn);
                }

                if (btn.name.Equals("Controller"))
                {
                    controllerButtons.Add(btn);
                }
            }

            done = true;
        }

        // The action names are written just once, when InputKey is first found, and only after the
        // lists exist.
        if (inputKey == null && done && InputKey.instance != null)
        {
            inputKey = InputKey.instance;

            int i = 0;
            foreach (string s in inputKey.GetCombatName())
            {
                names[i].text = s;
                i++;
            }
        }
        
        // Labels are rewritten every frame while the panel is open, once InputKey is found, so
        // binding changes show at once.
        if (done && controlsPanel.activeSelf && inputKey != null)
        {
            int i = 0;
            foreach (string s in inputKey.GetKeyboardCombat())
            {
                // Binding buttons are made non-interactable, so they only display the key.
                keyboardButtons[i].interactable = false;
                keyboardButtons[i].GetComponentInChildren<Text>().text = s;
                i++;
            }

            i = 0;
            foreach (string s in inputKey.GetControllerCombat())
            {
                controllerButtons[i].interactable = false;
                controllerButtons[i].GetComponentInChildren<Text>().text = s;
                i++;
            }
        }
    }
}
