/*
 * Declares a serializable Unity component whose Main method has an empty body.
 */
using System;

[Serializable]
public class VectorLine : UnityEngine.MonoBehaviour
{
public virtual void Main()
{
}
}
