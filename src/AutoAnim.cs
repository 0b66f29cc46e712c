using UnityEngine;

/// <summary>
/// One animation binding: which clip or trigger to fire for a given building level and event.
/// </summary>
[System.Serializable]
public class AutoAnimType
{
	public int 				level;
	public AutoAnimEventType @event;
	/// <summary>
	/// When left empty, the Animator is looked up with GetComponentInChildren on this object, so
	/// children are searched too.
	/// </summary>
	public GameObject		@object;	// если это поле пустое то искать компонент в себе
	public string			name;
	public bool				isTrigger;
}

[System.Serializable]
public class AutoAnim : MonoBehaviour
{
	public AutoAnimType[] animations;

	public virtual bool AnimPlay(int level, AutoAnimEventType @event)
	{
		bool played = false;
		for(int i=0, imax=animations.Length; i<imax; i++)
		{
			if(animations[i].level == level && animations[i].@event == @event)
			{
				// An entry with an empty name stops the search, so later entries for the same level
				// and event are never played.
				if(animations[i].name == string.Empty) return played;
				Animator animator=null;
				if(animations[i].@object == null)
				{
					animator = GetComponentInChildren(typeof(Animator)) as Animator;
				}
				else
				{
					animator = animations[i].@object.GetComponent(typeof(Animator)) as Animator;
				}
				if(animator) 
				{
					if(animations[i].isTrigger) animator.SetTrigger(animations[i].name);
					else animator.Play(animations[i].name);			
					played = true;
				}
			}
		}

		// True when a matching entry was played.
		return played;
	}

}
