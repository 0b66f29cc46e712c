/*
 * Declares a serializable Unity component whose Main method has an empty body.
 */
using System;
using UnityEngine;

[Serializable]
public class WayPointsDraw : MonoBehaviour
{
public virtual void Main()
{
}
}
