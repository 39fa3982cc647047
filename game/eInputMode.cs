/*
 * Selects whether the player controls the game by gestures or buttons.
 */
using UnityEngine;

public enum eInputMode
{
	gestures,
	buttons
}
