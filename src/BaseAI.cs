using UnityEngine;

/// <summary>
/// Base AI for all game objects
/// </summary>
public class BaseAI : MonoBehaviour
{
}
