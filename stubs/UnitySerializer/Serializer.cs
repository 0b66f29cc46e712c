// Stand-in for the level-serializer plug-in: its marker attributes and the one helper the scripts call.
using System;
using UnityEngine;

public class DoNotSerialize : Attribute { }
public class SerializeAll : Attribute { }
public class SerializeThis : Attribute { }

public static class Radical
{
	// Puts the transform under the object's transform.
	public static void SetParent(Transform child, GameObject parent) { child.parent = parent.transform; }
}
