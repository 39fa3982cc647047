/*
 * Phases of a play session: playing, ended, paused or starting.
 */
using UnityEngine;

public enum eGameState{
    play,
    end,
    pause,
    begin
}
