/*
 * Reminder that inherits all post-level reminder settings and display behaviour unchanged.
 */
using UnityEngine;


public class DailyChallengeReminder : PostLevelReminder {}
