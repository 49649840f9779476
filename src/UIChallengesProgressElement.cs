/*
 * Switches between a completed view and a default view. The completed view starts hidden on Awake,
 * while the default view keeps its scene state until UpdateElement is called.
 */
using UnityEngine;
using TMPro;

public class UIChallengesProgressElement : MonoBehaviour
{
    public GameObject TextElement;
    public GameObject activeTextElement;
    public GameObject completedView;
    public GameObject defaultView;

    public void Awake()
    {
        this.completedView.SetActive(false);
    }

    public void UpdateElement (bool complete)
    {
        this.completedView.SetActive(complete);
        this.defaultView.SetActive(!complete);
    }
}
