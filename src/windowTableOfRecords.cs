/*
 * A records table rebuilt on every Show. Old rows are destroyed, and rows are created from
 * ScoreController.UserList entries of the form name:score, skipping scores of exactly "0".
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class windowTableOfRecords : ui_window
{
        [NonSerialized]
        public static windowTableOfRecords instance;
    
        public override void Awake() { base.Awake(); instance = this; }

        public virtual void CreateList()
        {
            transform.localScale = Vector3.one;
            
            Transform t = transform.Find("window/content/up/UserList");
            // Removes the rows from the previous showing before new ones are built.
            foreach (Transform chld in t) Destroy(chld.gameObject);
        
            string[] names = ScoreController.instance.UserList();
            
            // At most 11 entries are shown, even if UserList returns more.
            for (int i=0; i<Mathf.Min(names.Length, 11); i++)
            {
                Text label=null;
                
                string s = names[i];
                // Splits at the first colon: "Ann:120" gives the name "Ann" and the score "120".
                // Each entry must contain a colon.
                string n = s.Substring(0, s.IndexOf(":"));
                string score=(s.Substring(s.IndexOf(":")+1));
                
                // The score is compared as text, so only exactly "0" is skipped.
                if (score != "0")
                {
                    Transform Player = ((GameObject)Instantiate(global::Res.instance.userScore)).transform;
                    Player.SetParent(t);
                    // Rows are spaced by list index, 50 units apart; for example, index 3 is
                    // placed at y = -150.
                    Player.localPosition = new Vector3(0, -i*50, 0);
                    Player.localScale = new Vector3(1,1,1);
                    
                    label = (Text)Player.Find("name").GetComponent(typeof(Text));
                    label.text = n;
                    
                    label = (Text)Player.Find("score").GetComponent(typeof(Text));
                    label.text = score;
                }
            }
        }
        
        public override void Show()
        {
            clickManager.instance.Lock(transform);
            CreateList();
            base.Show();
        }
        
        public override void Hide()
        {
            clickManager.instance.Unlock();
            base.Hide();
        }
        
        public virtual void Close() { Hide(); }
}
