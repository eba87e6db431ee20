/*
 * Plays the credits: Creds shows each title with its group of names, fades it in and out through
 * the Animator's "Fade" flag, then calls MainMenu.Back. Font sizes scale with screen height when
 * the object starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Credits : MonoBehaviour
{
    public string[] titles, group1, group2, group3, group4, group5;

    public Text titleText, subText;
    public int defaultHeight;

    private List<string[]> subGroups;
    private Animator anim;

    void Start()
    {
        // Font size scales with screen height against defaultHeight. For example, size 30 designed
        // for 720 becomes 45 at 1080.
        titleText.fontSize = Mathf.RoundToInt(titleText.fontSize * ((float)Screen.height / defaultHeight));
        subText.fontSize = Mathf.RoundToInt(subText.fontSize * ((float)Screen.height / defaultHeight));

        subGroups = new List<string[]>();
        subGroups.Add(group1);
        subGroups.Add(group2);
        subGroups.Add(group3);
        subGroups.Add(group4);
        subGroups.Add(group5);

        anim = GetComponent<Animator>();
    }

    void Update()
    {

    }

    public void StartCredits()
    {
        // Starting the coroutine by name lets StopCredits stop it with StopCoroutine("Creds").
        StartCoroutine("Creds");
    }

    public void StopCredits()
    {
        StopCoroutine("Creds");
        anim.SetBool("Fade", false);
    }

    IEnumerator Creds()
    {
        yield return new WaitForSeconds(1);

        // Title i uses subGroups[i], and subGroups holds five groups.
        for (int i = 0; i < titles.Length; i++)
        {
            int len = 0;
            titleText.text = titles[i] + "\n\n";
            subText.text = string.Empty;
            foreach (string sub in subGroups[i])
            {
                // Empty entries are skipped. A title whose entries are all empty gets no fade and
                // no wait.
                if (!sub.Equals(string.Empty))
                {
                    subText.text += sub + "\n";
                    titleText.text += "\n";
                    len++;
                }
            }

            if (len > 0)
            {
                yield return new WaitForSeconds(0.25f);
                anim.SetBool("Fade", true);
                // Each title stays up 1 second plus 1 per name, so three names hold for 4 seconds.
                yield return new WaitForSeconds(1 + len);
                anim.SetBool("Fade", false);
                yield return new WaitForSeconds(0.5f);
            }
        }

        yield return new WaitForSeconds(0.5f);

        // Call back
        GetComponentInParent<MainMenu>().Back();
    }
}
