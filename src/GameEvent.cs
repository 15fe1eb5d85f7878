/*
 * Names the game-wide events that listeners subscribe to through EventManager.
 */
using UnityEngine;
using UnityEngine.Events;

public enum GameEvent
{
    PurchaserInitialized,
    PurchaseComplete,
    PlayModeStart,
    PlayModeStop,
    LevelComplete
}
