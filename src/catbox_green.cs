/*
 * Colour variant of catbox that inherits the level 1 animation unchanged.
 */
using UnityEngine;


[System.Serializable]
public class catbox_green : catbox
{

}
