/*
 * Declares an empty BuildingComponent subclass with no behaviour of its own.
 */
using UnityEngine;
[System.Serializable]
public class tyll : BuildingComponent {

}
