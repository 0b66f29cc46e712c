/*
 * MonoBehaviour base class whose game-state hook does nothing unless a subclass overrides it.
 */
using System;
using UnityEngine;

#pragma warning disable 1591

[Serializable]
public class GameManager : MonoBehaviour {

	public virtual void UpdateGameState (string level, GameState gs, object[] param) {}
}
