/*
 * Animation-event receiver that makes the parent L09_tornBush remove itself.
 */
using UnityEngine;

[System.Serializable]
public class L09_tornBushAnim : MonoBehaviour
{
	
	public virtual void  animationEnd (){
		((L09_tornBush)transform.parent.GetComponent(typeof(L09_tornBush))).delete();
		
	}
	public virtual void  Main (){
	}
}
