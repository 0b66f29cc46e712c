/// <summary>
/// One speech of the dialogue file: its name, the persona's avatar, the phrases, the next speech
/// and the side the avatar stands on.
/// </summary>
[System.Serializable]
public class Speech {
	public enum Pos {
		left,
		right
	}
	public string speech = string.Empty;
	public string person = string.Empty;
	public string next = string.Empty;
	public string[] phrases = new string[0];
	public Pos pos = Pos.left;
	public bool asked = false;//уже показана
	public int count = 0;//число фраз
	public Speech(){
	}
	public virtual void SetSpeech(string name, string person, string[] phrases, string next, Pos pos){
		this.speech=name;
		this.person=person;
		this.phrases=phrases;
		this.next=next;
		this.pos=pos;
		count=phrases.Length;
	}
}
