/*
 * Creates and tracks scenery objects under the /Level/Env transform. Add looks in Resources for a
 * sprite by collection and name, and falls back to an animated prefab. It then parents the object
 * under Root, gives it an EnvComponent and appends that component to Environments. Del and Clear
 * remove entries and destroy their objects, and Awake publishes the instance through a static
 * field.
 */
using System;
using UnityEngine;
using System.Linq;

[Serializable]
public class EnvController : MonoBehaviour
{
    [NonSerialized]
    public static EnvController instance;

    public void Awake()
    {
        instance = this;
    }

    Transform _root;
    public Transform Root
    {
        get
        {
            // Resolved on first access and then cached in _root.
            if (!_root) _root = GameObject.Find("/Level/Env").transform;
            return _root;
        }
    }

    public EnvComponent[] Environments;

    public void Clear()
    {
        foreach (var e in Environments) Destroy(e.gameObject);
        Environments = new EnvComponent[0];
    }

    public EnvComponent Add(string name, string collection)
    {
        GameObject o = null;
        EnvComponent e = null;

        // ищем по имени спрайт
        Sprite s = Resources.Load("Art/Environments/" + collection + "/" + name, typeof(Sprite)) as Sprite;

        // нет спрайта
        if (!s)
        {
            // ищем префаб анимации
            o = Resources.Load("Art/Environments/" + collection + "/" + name, typeof(GameObject)) as GameObject;
            if (!o)
            {
                Debug.LogWarning("Нет ни префаба ни спрайта с именем: " + name);
                // When neither asset exists, nothing is created and Environments stays as it was.
                return null;
            }

            // префаб анимации и рандомный сдвиг времени
            o = (GameObject)Instantiate(o);
            o.name = collection + "_" + name;
            Animator a = (Animator)o.GetComponent(typeof(Animator));
            // A random normalized start time keeps copies of the same animation out of step.
            if (a) a.Play("", 0, UnityEngine.Random.value);

        }
        else
        {
            o = new GameObject(collection + "_" + name);
            ((SpriteRenderer)o.AddComponent(typeof(SpriteRenderer))).sprite = s;
        }

        o.transform.SetParent(Root);

        e = (EnvComponent)o.GetComponent(typeof(EnvComponent));
        // A prefab may already carry an EnvComponent, so one is added only when it is missing.
        if (!e) e = (EnvComponent)o.AddComponent(typeof(EnvComponent));
        e.Name = name;
        e.Collection = collection;

        // Environments is rebuilt as a new array with the component appended.
        Environments = Environments.Concat(new EnvComponent[] { e }).ToArray();

        return e;
    }

    public void Del(EnvComponent env)
    {
        if (!env) return;

        var list = Environments.ToList();            // удаляем из списка 
        list.Remove(env);
        Environments = list.ToArray(); 
        // The entry is dropped from the list before its object is destroyed, so Environments never
        // keeps a reference to it.
        Destroy(env.gameObject);                        // удаляем спрайт
    }
}
