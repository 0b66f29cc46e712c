/*
 * Subclasses GameManager and overrides UpdateGameState with an empty body that never calls the
 * base method.
 */
using System;
using UnityEngine;

[Serializable]
public class ms_manager : GameManager
{
public override void UpdateGameState(string level, GameState gs, object[] param)
{
}
}
