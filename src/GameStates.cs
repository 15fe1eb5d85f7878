using UnityEngine;

//  Define all the possible game states
public enum GameStates
{
    /// <summary>
    /// Editing is tool placement, Playing runs the simulation, and Win follows level completion.
    /// </summary>
    Editing, Playing, Win   //'Playing' - during gameplay - Win - during win
}
