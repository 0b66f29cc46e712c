/*
 * Routes UI, building and level events to named sounds played through bgMusic.inst, and runs a
 * shuffled playlist of level music. Awake stores the component in the static instance that other
 * code reaches it through. SetupLevelMusic must run before PlayLevelMusic or PlayMusCicle because
 * it fills levelMusics: it stops all sound, shuffles four track names, preloads them through
 * SoundManager, plays a start cue, waits four seconds, then starts the cycle. PlayMusCicle passes
 * itself as the callback to bgMusic.inst.play, so each time that callback runs the next track
 * plays.
 */
using UnityEngine;using System.Collections;using Boo.Lang;using System.Collections.Generic;using UnityEngine.UI;using System;
[System.Serializable()]
public class CallSound  : MonoBehaviour {
[NonSerialized()]
public static CallSound instance;
public string levelMusic;
public string levelAmbient;
private string[] levelMusics;
private int levelMusicsIndex;
private bool dontCallCicle;
public virtual void Awake (){
instance = this;
}
public virtual void btnClick (){
bgMusic.inst.play("button");
}
public virtual void btnOver (){
bgMusic.inst.play("buttonOver");
}
/// <summary>
/// The hover sound and hand cursor are set before the null check, so they still happen with no
/// button; then the alpha of the first Shadow in btn or its children is raised to 0.5.
/// </summary>
public virtual void btnIn (Transform btn){
bgMusic.inst.play("buttonOver");
cursor.instance.ActiveCursor = CursorState.hand;
if ( ! btn ) {
return;
}
var shadow = (Shadow)btn.GetComponentInChildren(typeof(Shadow));
if ( shadow ) {
float alpha = 0.5f;
Color color = shadow.effectColor;
color.a = alpha;
shadow.effectColor = color;
}
}
/// <summary>
/// Pairs with btnIn: restores the arrow cursor and sets the shadow alpha to 0.
/// </summary>
public virtual void btnOut (Transform btn){
cursor.instance.ActiveCursor = CursorState.arrow;
if ( ! btn ) {
return;
}
var shadow = (Shadow)btn.GetComponentInChildren(typeof(Shadow));
if ( shadow ) {
int alpha = 0;
Color color = shadow.effectColor;
color.a = alpha;
shadow.effectColor = color;
}
}
public static void buildingClick (BuildingComponent b){
var nm = b.building.Name.ToUpper();
// Names are compared upper-cased, so "Farm" matches "FARM"; for this group the Name in its own
// case is the sound key, and names in no branch play nothing.
if ( (((nm== "MAIN"))||((nm== "GRIFFINPLACE"))||((nm== "FARM"))||((nm== "MINE"))||((nm== "SAWMILL"))||((nm== "WELL"))||((nm== "TILLIANHOUSE"))||((nm== "SMITHY"))) ) {
bgMusic.inst.play(b.building.Name);
}
else if ( (nm== "BANDIT") ) {
bgMusic.inst.play("bandit_arrive_voice");
}
else if ( (nm== "MARKET") ) {
bgMusic.inst.play("market_building_sound");
}
}
public static void ResourcePickup (){
bgMusic.inst.playforce("take_resourse");
}
public virtual void UnitReached (Unit u,BuildingComponent b){
var name = b.building.Name.ToLower();
if ( (((name== "field"))||((name== "berrybush"))) ) {
}
else if ( (name== "market") ) {
}
else if ( (name== "watersource") ) {
}
}
/// <summary>
/// After preloading, the sound loops, and every 0.5 s the loop checks whether the unit or building
/// is gone or the building's WaitingFor is no longer this unit; if so, it stops the sound.
/// </summary>
public virtual System.Collections.IEnumerator playSoundWhileUnitWork (string snd,Unit u,BuildingComponent b){
StartCoroutine_Auto(SoundManager.instance.PreloadAudio(new string[] {snd}));
while ( SoundManager.instance.Preloading ) {
yield return null;
}
var sc = bgMusic.inst.play(snd,true);
while ( true ) {
yield return new WaitForSeconds(0.5f);
if ( ! u || ! b || b.WaitingFor!=u ) break;
}
SoundManager.instance.Stop(sc);
}
public static void UnitFinished (Unit u,BuildingComponent b){
}
public static void buildingUpgrade (BuildingComponent b){
var nm = b.building.Name.ToUpper();
// For example, WATERTOWER at level 4 plays "watertower" and at level 3 plays nothing; names in no
// branch play "building_complete".
if ( (((nm== "COFFEEMAKER"))||((nm== "SHOEMAKER"))) ) {
if ( b.Level==1 ) bgMusic.inst.play("building_complete");
}
else if ( (nm== "WATERTOWER") ) {
if ( b.Level>3 ) bgMusic.inst.play("watertower");
}
else if ( (nm== "FIELD") ) {
if ( b.Level==2 ) {
}
}
else if ( (((nm== "RESGEN"))||((nm== "BERRYBUSH"))||((nm== "WATERSOURCE"))||((nm== "ROCK"))||((nm== "ROCKMOUNTAIN"))||((nm== "TREE"))) ) {
}
else {
bgMusic.inst.play("building_complete");
}
}
public virtual IEnumerator SetupLevelMusic (){
bgMusic.inst.stopAllImmediate();
var levelName = GameController.instance.LevelName;
UnityScript.Lang.Array musics = new string[] {"el4_music1","el4_music2","el4_music3","el4_music4"};
levelMusicsIndex = 0;
levelMusics = new string[] {};
// Each pass appends one random remaining name and removes it, so four passes give a random order
// with each track once.
while ( musics.length > 0 ) {
// An index from 0 to the count less one.
var p = UnityEngine.Random.Range(0,musics.length);
levelMusics = (string[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(string),levelMusics,new string[] {musics[p] as string});
musics.Remove(musics[p]);
}
StartCoroutine_Auto(SoundManager.instance.PreloadAudio(levelMusics));
while ( SoundManager.instance.Preloading ) {
yield return null;
}
bgMusic.inst.play("level_start");
// The start cue gets four seconds before the music begins.
yield return new WaitForSeconds(4);
PlayLevelMusic();
}
public virtual void PlayLevelMusic (){
// While UnitsController reports AnimHappy, neither music nor ambient starts.
if ( UnitsController.instance.AnimHappy ) return;
PlayMusCicle();
levelAmbient = AmbientOnLevel();
if ( levelAmbient!=string.Empty ) bgMusic.inst.play(levelAmbient,true);
}
public virtual void StopLevelMusic (){
// The current track and ambient are stopped by name; empty names are skipped.
if ( levelMusic!=string.Empty ) bgMusic.inst.stop(levelMusic);
if ( levelAmbient!=string.Empty ) bgMusic.inst.stop(levelAmbient);
}
public virtual void PlayMusCicle (){
// After the last track the index wraps to 0, so the playlist repeats in the same shuffled order;
// levelMusics must be non-empty here.
if ( levelMusicsIndex==levelMusics.Length ) levelMusicsIndex = 0;
levelMusic = levelMusics[levelMusicsIndex];
StartCoroutine_Auto(bgMusic.inst.play(levelMusic,PlayMusCicle));
levelMusicsIndex++;
}
public virtual string AmbientOnLevel (){
var levInd = CEController.instance.GetLevelIndexByName(GameController.instance.LevelName);
return "forest_ambient";
}
public virtual void Main (){
}
}
