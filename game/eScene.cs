/*
 * Names the game's screens: menu, game over, play, selection, tutorial.
 */
using UnityEngine;

public enum eScene{
    mainmenu,
    gameover,
    ingame,
    skaterselection,
    tutorial
}
