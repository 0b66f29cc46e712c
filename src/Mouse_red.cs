/*
 * Mouse variant with no members of its own; inherits the key reveal.
 */
using UnityEngine;


[System.Serializable]
public class Mouse_red : Mouse
{

}
