/*
 * Declares two unit contracts with the same state and movement members, and ICinemaUnit adds
 * GameplayUnitType and GameplayUnitBack. The gameplay properties are typed object, and their
 * getters carry Boo.Lang's duck-typing attribute.
 */
using Boo.Lang;

public interface ICinemaUnit {
	string[] GetStates();
	/// <summary>
	/// SetState takes an index into the array GetStates returns.
	/// </summary>
	void SetState(int state);
	void Stay(WayPoint wp);
	bool Run(WayPoint to);
	bool Run(WayPoint from, WayPoint to);
	object GameplayUnit {[DuckTypedAttribute] get;set;}
	object GameplayUnitType {[DuckTypedAttribute] get;set;}
	object GameplayUnitBack {[DuckTypedAttribute] get;set;}
}
public interface IMoveUnit {
	string[] GetStates();
	void SetState(int state);
	void Stay(WayPoint wp);
	bool Run(WayPoint to);
	bool Run(WayPoint from, WayPoint to);
	object GameplayUnit {[DuckTypedAttribute] get;set;}
}
