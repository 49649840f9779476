/*
 * A MonoBehaviour component whose Start and Update callbacks are empty.
 */
using Assets.Scripts.Server;
using UnityEngine;
using UnityEngine.UI;

public class UIChallengeController : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
