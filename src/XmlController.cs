/*
 * Saves buildings and whole levels to XML files under the streaming assets folder and rebuilds
 * game state from them. SaveBuildingConfig and LoadBuildingConfig handle Configs/<name>.xml,
 * turning a Building and its LevelParams into XML and back. LevelSave collects state from many
 * singleton controllers into one level document: settings, resources, tasks, points, buildings,
 * environments, and optional cinemations, crafting, multyitems and actions. LevelLoad reads these
 * sections back, resolving waypoints before buildings and buildings before actions. Per-level
 * building data travels as compact strings made by the XFromString/XToString pairs, and
 * BuildingShortFromBuilding and BuildingShortToBuilding move it between a BuildingComponent and a
 * reflected BuildingShort.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using UnityScript.Lang;

[Serializable]

public class XmlController : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the most recently awakened controller and left null until then; other
	/// scripts reach the save and load methods through it.
	/// </summary>
	public static XmlController instance;
	/// <summary>
	/// Pairs an already formatted attribute value with the cinema event types it applies to;
	/// LevelSave writes the value only for events whose type is in the list.
	/// </summary>
	[Serializable]
	public struct XMLParamAdv {
		public cinemaTypes[] type;
		public string param;
	}
	/// <summary>
	/// Fills a fresh XMLParamAdv with the given type list and value so each entry of LevelSave's
	/// event dictionary fits on one line.
	/// </summary>
	public XMLParamAdv XMLPARAMADV(cinemaTypes[] t,string p) {
		XMLParamAdv paramAdv=new XMLParamAdv();
		paramAdv.type=t;
		paramAdv.param=p;
		return paramAdv;
	}
	/// <summary>
	/// Publishes this component as the shared instance, so nothing should call the save or load
	/// methods through instance before Awake has run.
	/// </summary>
	public void Awake() {
		instance=this;
	}
	
	/// <summary>
	/// Saves the config with no category or image attributes; LoadBuildingConfig then leaves those
	/// fields of the Building unset.
	/// </summary>
	public void SaveBuildingConfig(Building b) {
		SaveBuildingConfig(b,new string[0]);
	}

	/// <summary>
	/// Builds a document with an XML declaration, a config root, one building element and a levels
	/// element holding one level per LevelParam in array order, then saves it to
	/// Configs/&lt;building name&gt;.xml. XmlDocument.Save replaces any file already at that path.
	/// </summary>
	public void SaveBuildingConfig(Building b,string[] path) {
		var savePath = Application.streamingAssetsPath+"/Configs/"+b.Name+".xml";
				var xml = new XmlDocument();
				xml.AppendChild(xml.CreateXmlDeclaration("1.0","utf-8",string.Empty));
				
				var en = xml.CreateElement("config");
				xml.AppendChild(en);

				var building = xml.CreateElement("building");
				var attributeName = xml.CreateAttribute("name");
				attributeName.Value=b.Name;
				// A non-empty path must hold at least two entries, because path[0] becomes the
				// category and path[1] becomes the image.
				if (path.Length!=0) {
					var attributePath0 = xml.CreateAttribute("category");
					attributePath0.Value=path[0];
					building.Attributes.Append(attributePath0);
					var attributePath1 = xml.CreateAttribute("image");
					attributePath1.Value=path[1];
					building.Attributes.Append(attributePath1);
				}
				// The name is appended after category and image, but LoadBuildingConfig looks
				// attributes up by name, so their order in the file does not matter.
				building.Attributes.Append(attributeName);
				en.AppendChild(building);

				var levels = xml.CreateElement("levels");
				foreach (LevelParam param in b.LevelParams) {
					var level = xml.CreateElement("level");
					var attributeAccessible = xml.CreateAttribute("accessible");
					attributeAccessible.Value=param.Accessible.ToString();
					level.Attributes.Append(attributeAccessible);
					var attributeWalkthrough = xml.CreateAttribute("walkthrough");
					attributeWalkthrough.Value=param.Walkthrough.ToString();
					level.Attributes.Append(attributeWalkthrough);
					// A Cursor of -1 writes no cursor attribute, and the loader then leaves Cursor
					// at the value LevelParam's constructor gives it.
					if (param.Cursor!=-1) {
						var attributeCursor = xml.CreateAttribute("cursor");
						attributeCursor.Value=param.Cursor.ToString();
						level.Attributes.Append(attributeCursor);
					}
					// Only accessible levels carry delete, time, unit, anim, cost, give, drop and
					// the item attributes. LoadBuildingConfig reads them only for accessible
					// levels with more than three attributes, which an accessible level written
					// here always has.
					if (param.Accessible) {
						var attributeDelete = xml.CreateAttribute("delete");
						attributeDelete.Value=param.Delete.ToString();
						level.Attributes.Append(attributeDelete);
						var attributeTime = xml.CreateAttribute("time");
						attributeTime.Value=param.Time.ToString();
						level.Attributes.Append(attributeTime);
						var attributeUnit = xml.CreateAttribute("unit");
						attributeUnit.Value=param.Unit.ToString();
						level.Attributes.Append(attributeUnit);
						var attributeAnim = xml.CreateAttribute("anim");
						attributeAnim.Value=param.UnitAnim;
						level.Attributes.Append(attributeAnim);
						var attributeCost = xml.CreateAttribute("cost");
						// ToString returns an empty string when every amount is zero. For example,
						// {0,0,0,0,0,0} saves as an empty value, and FromString reads an empty
						// value back as six zeros.
						attributeCost.Value=ToString(param.Cost);
						level.Attributes.Append(attributeCost);
						var attributeGive = xml.CreateAttribute("give");
						attributeGive.Value=ToString(param.Give);
						level.Attributes.Append(attributeGive);
						var attributeDrop = xml.CreateAttribute("drop");
						attributeDrop.Value=ToString(param.Drop);
						level.Attributes.Append(attributeDrop);
						// Empty item names are not written, so on load the Item field keeps its
						// default.
						if (param.Item!=string.Empty) {
							var attributeItem = xml.CreateAttribute("item");
							attributeItem.Value=param.Item;
							level.Attributes.Append(attributeItem);
						}
						if (param.ItemNeed!=string.Empty) {
							var attributeItemNeed = xml.CreateAttribute("itemNeed");
							attributeItemNeed.Value=param.ItemNeed;
							level.Attributes.Append(attributeItemNeed);
						}
					}
					levels.AppendChild(level);
				}
				en.AppendChild(levels);
				xml.Save(savePath);
	}

	/// <summary>
	/// Comma-separated form of the array; see the two-argument overload.
	/// </summary>
	public static string ToString(int[] a) {
		return ToString(a,','); }
	/// <summary>
	/// Joins the values with separator c, for example {1,0,3} with ',' becomes "1,0,3". If no value
	/// is nonzero, including the empty-array case, it returns an empty string, so all-zero arrays
	/// disappear from saved files.
	/// </summary>
	public static string ToString(int[] a,char c) {
		var s=string.Empty;
		// Becomes false when the first nonzero element is seen; only then is the joined text
		// returned.
		bool epty=true;
		foreach (int i in a) {
			if (i!=0) epty=false;
			s+=(s==string.Empty?string.Empty:c.ToString())+i.ToString();
		}
		return !epty?s:string.Empty;
	}

	/// <summary>
	/// Comma-separated counterpart of ToString(int[]).
	/// </summary>
	public static int[] FromString(string s) {
		return FromString(s,',');
	}

	/// <summary>
	/// Splits on c, skips empty pieces and parses each remaining piece with UnityBuiltins.parseInt.
	/// A four-value list is padded with two zeros, for example "1,2,3,4" becomes {1,2,3,4,0,0}. An
	/// empty input returns six zeros. Any other count is returned as parsed, for example "5,,2"
	/// becomes {5,2}.
	/// </summary>
	public static int[] FromString(string s,char c) {
		var a=new int[0];
		foreach (string s0 in s.Split(c)) {
			if (s0==string.Empty) continue;
			a=a.Concat(new int[1]{UnityBuiltins.parseInt(s0)}).ToArray();
		}
		// Only a result of exactly four values is padded to six, so saved data holding four values
		// still fills the six resource slots used elsewhere.
		if (a.Length==4) a=a.Concat(new int[2]).ToArray();
		return s!=string.Empty?a:new int[6];
	}

	/// <summary>
	/// Scans the enum names in declaration order and casts the matching position to UnitType. The
	/// result is right only while UnitType's underlying values run 0, 1, 2, and so on in
	/// declaration order. A name with no match returns UnitType.Null.
	/// </summary>
	public UnitType FromUnitType(string s) {
		var n=0;
		foreach (var a in Enum.GetNames(typeof(UnitType))) {
			if (a==s) return (UnitType)n;
			n++;
		}
		return UnitType.Null;
	}

	/// <summary>
	/// Reads the "RGBA(r, g, b, a)" text that Color.ToString produces, which LevelSave writes for
	/// environment colours. The input must have at least five characters for the prefix check to
	/// run. A missing prefix or a part count other than four leaves the colour white.
	/// </summary>
	public Color parseColor(string s) {
		Color c=Color.white;
		if (s.Substring(0,5)=="RGBA(") {
			// Removes the five-character "RGBA(" prefix and the closing bracket. For example,
			// "RGBA(1.000, 0.500, 0.000, 1.000)" becomes "1.000, 0.500, 0.000, 1.000", which
			// splits into four parts.
			s=s.Substring(5,s.Length-6);
			string[] ss=s.Split(new char[]{','});
			if (ss.Length==4) {
				c.r=UnityBuiltins.parseFloat(ss[0]);
				c.g=UnityBuiltins.parseFloat(ss[1]);
				c.b=UnityBuiltins.parseFloat(ss[2]);
				c.a=UnityBuiltins.parseFloat(ss[3]);
			}
		}
		return c;
	}

	/// <summary>
	/// Loads Configs/&lt;configname&gt;.xml and builds a Building with one LevelParam per level
	/// element in document order. Only XmlException is caught: it is logged and null is returned,
	/// while other load errors pass to the caller. The config, building and levels nodes and the
	/// name attribute must all exist.
	/// </summary>
	public Building LoadBuildingConfig(string configname) {
		var xml = new XmlDocument();
		var loadPath = Application.streamingAssetsPath+"/Configs/"+configname+".xml";
		try {
			xml.Load(loadPath);
		} catch (XmlException e) {
			Debug.LogWarning(e);
			return null;
		}
		var config = xml.SelectSingleNode("config");
		var name = config.SelectSingleNode("building").Attributes.GetNamedItem("name").Value;
		var building = new Building(name);
		var attributeCategory=config.SelectSingleNode("building").Attributes.GetNamedItem("category");
		var attributeImagepath=config.SelectSingleNode("building").Attributes.GetNamedItem("image");
		if (attributeCategory!=null) building.category=attributeCategory.Value;
		if (attributeImagepath!=null) building.imagepath=attributeImagepath.Value;
		var lp = new LevelParam[0];
		var xmllevels = config.SelectSingleNode("levels").SelectNodes("level");
		
		foreach (XmlNode lv in xmllevels) {
			var param = new LevelParam();
			// Compares against "True", the text bool.ToString writes in SaveBuildingConfig; any
			// other value, including "true", counts as false.
			param.Accessible = lv.Attributes.GetNamedItem("accessible").Value=="True"?true:false;
			if (lv.Attributes.GetNamedItem("walkthrough")!=null) param.Walkthrough = lv.Attributes.GetNamedItem("walkthrough").Value=="True"?true:false;
			if (lv.Attributes.GetNamedItem("cursor")!=null) param.Cursor = UnityBuiltins.parseInt(lv.Attributes.GetNamedItem("cursor").Value);
			if (param.Accessible) {			
				// The three basic attributes are accessible, walkthrough and cursor. An accessible
				// level with no more than these keeps default values for everything else. When
				// there are more, delete, time, unit, anim, cost and give must all be present,
				// while drop, item and itemNeed are optional.
				if (lv.Attributes.Count>3) {
					param.Delete = lv.Attributes.GetNamedItem("delete").Value=="True"?true:false;
					param.Time = UnityBuiltins.parseInt(lv.Attributes.GetNamedItem("time").Value);
					param.Unit = FromUnitType(lv.Attributes.GetNamedItem("unit").Value);
					param.UnitAnim = lv.Attributes.GetNamedItem("anim").Value;
					param.Cost = FromString(lv.Attributes.GetNamedItem("cost").Value);
					param.Give = FromString(lv.Attributes.GetNamedItem("give").Value);
					if (lv.Attributes.GetNamedItem("drop")!=null) param.Drop = FromString(lv.Attributes.GetNamedItem("drop").Value);
					var attributeItem = lv.Attributes.GetNamedItem("item");
					if (attributeItem!=null) param.Item = attributeItem.Value;
					var attributeItemNeed = lv.Attributes.GetNamedItem("itemNeed");
					if (attributeItemNeed!=null) {
							// ItemNeedHard keeps the value from the config file. ItemNeed starts
							// equal to it and may change in play, and BuildingShortFromBuilding
							// writes ItemNeed to a level file only when the two differ.
							param.ItemNeedHard = attributeItemNeed.Value;
							param.ItemNeed=param.ItemNeedHard;
						}
				}
			}
			// Appending through Concat builds a new array for every level, but it keeps file
			// order, so LevelParams index n matches the n-th level element.
			lp=lp.Concat(new LevelParam[1]{param}).ToArray();
		}
		building.LevelParams=lp;
		return building;
	}

	/// <summary>
	/// Copies a BuildingShort onto a component by walking its public fields through reflection and
	/// dispatching on each field name. Per-level strings are decoded into level-keyed dictionaries
	/// whose keys index b.building.LevelParams directly, so each level number must exist in that
	/// array. Decoders that return null leave the matching fields unchanged, and unrecognised field
	/// names are printed.
	/// </summary>
	public void BuildingShortToBuilding(BuildingShort buildingShort,BuildingComponent b) {
		int i=default(int);
		var fields = buildingShort.GetType().GetFields();
		foreach(FieldInfo field in fields) {
			var value=field.GetValue(buildingShort);
			var pname=field.Name;
			if (pname=="name") {
				continue;
			}
			else if (pname=="level") {
				// Reads the field through its string form, so any value whose text is an integer
				// is accepted here.
				i=System.Int32.Parse((field.GetValue(buildingShort)).ToString());
				b.Level=UnityBuiltins.parseInt(i); }
			else if (pname=="levelmax") {
				i=System.Int32.Parse((field.GetValue(buildingShort)).ToString());
				b.LevelMax=UnityBuiltins.parseInt(i); }
			else if (pname=="skin") {
				i=System.Int32.Parse((field.GetValue(buildingShort)).ToString());
				// Only a positive skin is applied, so 0 or -1 leaves the component's current skin
				// in place.
				if (i>0) {
				b.Skin=UnityBuiltins.parseInt(i); }
			}
			else if (pname=="altresgenanim") { b.building.AlternativeResGenAnim=(bool)field.GetValue(buildingShort); }
			else if (pname=="message") {
				// The message string holds entries like "2:True;10;20". ItemNeedFromString maps
				// level 2 to "True;10;20", and parts 1 and 2 of that value become MessagePos
				// (10,20). The presence of an entry alone sets Message to true; part 0 is not
				// read.
				Dictionary<int,string> param=ItemNeedFromString((string)value);
				if (param!=null) {
					foreach (int lvl in param.Keys) {
						var p=param[lvl];
						var pp=p.Split(new char[1]{';'});
						var x=UnityBuiltins.parseFloat(pp[1]);
						var y=UnityBuiltins.parseFloat(pp[2]);
						b.building.LevelParams[lvl].Message=true;
						b.building.LevelParams[lvl].MessagePos=new Vector2(x,y);
					}
				}
			}
			else if (pname=="messagetypecoins") {
				// Each level's value is compared with "True", so any other text sets
				// MessageTypeCoins to false for that level.
				Dictionary<int,string> param=ItemNeedFromString((string)value);
				if (param!=null) {
					foreach (int lvl in param.Keys) {
						b.building.LevelParams[lvl].MessageTypeCoins=param[lvl]=="True"?true:false;
					}
				}
			}
			else if (pname=="itemneed") {
				Dictionary<int,string> param=ItemNeedFromString((string)value);
				if (param!=null) {
					foreach (int lvl in param.Keys) {
						b.building.LevelParams[lvl].ItemNeed=param[lvl];
					}
				}
			}
			else if (pname=="items") {
				// Per-level item lists come from GiveItemFromString; see there for the formats it
				// accepts.
				Dictionary<int,GiveItem[]> param=GiveItemFromString((string)value);
				if (param!=null) {
					foreach (int lvl in param.Keys) {
						b.building.LevelParams[lvl].GiveItems=param[lvl];
					}
				}
			}
			else if (pname=="workpoints") {
				// Per-level work points come from WorkPointFromString; an empty string gives an
				// empty dictionary and so changes nothing.
				Dictionary<int,WorkPoint[]> param=WorkPointFromString((string)value);
				if (param!=null) {
					foreach (int lvl in param.Keys) {
						b.building.LevelParams[lvl].WorkPoints=param[lvl];
					}
				}
			}
			else if (pname=="clouds") {
				Dictionary<int,Cloud> param=CloudFromString((string)value);
				if (param!=null) {
					foreach (int lvl in param.Keys) {
						b.building.LevelParams[lvl].cloud=param[lvl];
					}
				}
			}
			else if (pname=="drop") {
				// Drop uses ResourcesFromString, whose entries are separated by '*' because each
				// amount list already uses commas.
				Dictionary<int,int[]> param=ResourcesFromString((string)value);
				if (param!=null) {
					foreach (int lvl in param.Keys) {
						b.building.LevelParams[lvl].Drop=param[lvl];
					}
				}
			}
			else if (pname=="exchangeresources") {
				Dictionary<int,ExchangeResource[]> param=ExchangeResourcesFromString((string)value);
				if (param!=null) {
					foreach (int lvl in param.Keys) {
						b.building.LevelParams[lvl].ExchangeResources=param[lvl];
					}
				}
			}
			else if (pname=="secretitem") {
				Dictionary<int,GiveSecretItem[]> param=GiveSecretItemFromString((string)value);
				if (param!=null) {
					foreach (int lvl in param.Keys) {
						b.building.LevelParams[lvl].GiveSecretItems=param[lvl];
					}
				}
			}

			else if (pname=="additionalParams") {
				// Each key is applied through SetAttribute, and a false return is reported as an
				// unknown parameter without stopping the loop.
				if (field.GetValue(buildingShort)==null) continue;
				Dictionary<string,string> param=(Dictionary<string,string>)(field.GetValue(buildingShort));
				foreach (string key in param.Keys) {
					if (!b.SetAttribute(key,param[key])) Debug.LogWarning("Unknown building param : "+b.building.Name+" - "+field.Name+":"+param);
				}
			}
			else if (pname=="fire") {
				// An empty fire string means no level can burn. Otherwise FireFromString splits
				// the text at '*' into the re-fire list and the per-level fire points.
				if ((field.GetValue(buildingShort) as string)==string.Empty || field.GetValue(buildingShort)==null) continue;
				var param=FireFromString((string)(field.GetValue(buildingShort)));
				foreach (int lvl in param.firePoints.Keys) {
					b.building.LevelParams[lvl].FirePoints=param.firePoints[lvl];
				}
				// Each vector holds a level index in x and its FireAgain value in y, and every
				// level listed gets CanFire set.
				foreach (Vector2 v in param.fireagain) {
					b.building.LevelParams[(int)v.x].FireAgain=(int)v.y;
					b.building.LevelParams[(int)v.x].CanFire=true;
				}
			}
			else { print("(хз) - "+field.Name+" - "+field.GetValue(buildingShort)); }
		}
	}
	/// <summary>
	/// Produces the compact form LevelSave writes as building attributes. For each per-level
	/// property it collects only the levels whose value differs from the default, and it sets the
	/// BuildingShort field only when at least one level qualifies, so untouched fields keep their
	/// defaults and LevelSave drops them. The loops run to b.building.Levels, which must not exceed
	/// the LevelParams length.
	/// </summary>
	public BuildingShort BuildingShortFromBuilding(BuildingComponent b) {
		var bs=new BuildingShort();
		var i=0;
		bs.name=b.building.Name;
		bs.level=b.Level;
		bs.levelmax=b.LevelMax;
		bs.altresgenanim=b.building.AlternativeResGenAnim;
		Dictionary<int,string> dictMessage=new Dictionary<int,string>();
		for (i=0;i<b.building.Levels;i++)
			if (b.building.LevelParams[i].Message) dictMessage[i]=""+b.building.LevelParams[i].Message+";"+b.building.LevelParams[i].MessagePos.x+";"+b.building.LevelParams[i].MessagePos.y;
		if (dictMessage.Count>0) bs.message=string.Format("{0}",ItemNeedToString(dictMessage));

		Dictionary<int,string> dictMessageCoins=new Dictionary<int,string>();
		for (i=0;i<b.building.Levels;i++)
			if (b.building.LevelParams[i].MessageTypeCoins) dictMessageCoins[i]=""+b.building.LevelParams[i].MessageTypeCoins;
		if (dictMessageCoins.Count>0) bs.messagetypecoins=string.Format("{0}",ItemNeedToString(dictMessageCoins));

		Dictionary<int,string> dictItemNeed=new Dictionary<int,string>();
		// ItemNeed is written only when it differs from the file's ItemNeedHard. A cleared value
		// is written as an empty entry, for example "3:", which ItemNeedFromString reads back as
		// an empty ItemNeed for level 3.
		for (i=0;i<b.building.Levels;i++)
			if (b.building.LevelParams[i].ItemNeed!=b.building.LevelParams[i].ItemNeedHard)
				if (b.building.LevelParams[i].ItemNeed!=string.Empty) dictItemNeed[i]=b.building.LevelParams[i].ItemNeed;
				else dictItemNeed[i]=string.Empty;
		if (dictItemNeed.Count>0) bs.itemneed=string.Format("{0}",ItemNeedToString(dictItemNeed));

		Dictionary<int,GiveItem[]> dictGiveItem=new Dictionary<int,GiveItem[]>();
		for (i=0;i<b.building.Levels;i++)
			if (b.building.LevelParams[i].GiveItems!=null && b.building.LevelParams[i].GiveItems.Length>0) dictGiveItem[i]=b.building.LevelParams[i].GiveItems;
		if (dictGiveItem.Count>0) bs.items=string.Format("{0}",GiveItemToString(dictGiveItem));

		Dictionary<int,WorkPoint[]> dictWorkPoint=new Dictionary<int,WorkPoint[]>();
		for (i=0;i<b.building.Levels;i++)
			if (b.building.LevelParams[i].WorkPoints.Length>0) dictWorkPoint[i]=b.building.LevelParams[i].WorkPoints;
		if (dictWorkPoint.Count>0) bs.workpoints=string.Format("{0}",WorkPointToString(dictWorkPoint));

		Dictionary<int,Cloud> dictCloud=new Dictionary<int,Cloud>();
		for (i=0;i<b.building.Levels;i++)
			if (b.building.LevelParams[i].cloud!=null) dictCloud[i]=b.building.LevelParams[i].cloud;
		if (dictCloud.Count>0) bs.clouds=string.Format("{0}",CloudToString(dictCloud));

		Dictionary<int,int[]> dictDrop=new Dictionary<int,int[]>();
		// Drop arrays equal to six zeros are left out. They would encode as an empty value, which
		// ResourcesFromString rejects.
		for (i=0;i<b.building.Levels;i++)
			if (b.building.LevelParams[i].Drop==null || !b.building.LevelParams[i].Drop.SequenceEqual(new int[6])) dictDrop[i]=b.building.LevelParams[i].Drop;
		if (dictDrop.Count>0) bs.drop=string.Format("{0}",ResourcesToString(dictDrop));

		Dictionary<int,ExchangeResource[]> dictExchangeResources=new Dictionary<int,ExchangeResource[]>();
		for (i=0;i<b.building.Levels;i++)
			if (b.building.LevelParams[i].ExchangeResources.Length>0) dictExchangeResources[i]=b.building.LevelParams[i].ExchangeResources;
		if (dictExchangeResources.Count>0) bs.exchangeresources=string.Format("{0}",ExchangeResourcesToString(dictExchangeResources));

		Dictionary<int,GiveSecretItem[]> dictSecretItem=new Dictionary<int,GiveSecretItem[]>();
		for (i=0;i<b.building.Levels;i++)
			if (b.building.LevelParams[i].GiveSecretItems.Length>0) dictSecretItem[i]=b.building.LevelParams[i].GiveSecretItems;
		if (dictSecretItem.Count>0) bs.secretitem=string.Format("{0}",GiveSecretItemToString(dictSecretItem));

		// Every level with CanFire adds a vector (level, FireAgain) and, if it has any, its
		// FirePoints. For example, level 1 with FireAgain 30 and no points encodes as "1,30*". No
		// burning levels gives an empty string.
		FireParam fp=new FireParam();
		fp.firePoints=new Dictionary<int,WorkPoint[]>();
		fp.fireagain=new Vector2[0];
		for (i=0;i<b.building.Levels;i++) {
			if (b.building.LevelParams[i].CanFire) {
				if (b.building.LevelParams[i].FirePoints.Length>0) fp.firePoints[i]=b.building.LevelParams[i].FirePoints;
				fp.fireagain=fp.fireagain.Concat(new Vector2[1]{new Vector2(i,b.building.LevelParams[i].FireAgain)}).ToArray();
			}
		}
		bs.fire=FireToString(fp);

		// MoveComponent is not handled here; LevelSave writes it separately. Only the component's
		// own extra attributes are copied, when GetAttributes returns a dictionary.
		var additionalParams=b.GetAttributes();
		if (additionalParams!=null) bs.additionalParams=additionalParams;
		return bs;
	}

	/// <summary>
	/// Writes Levels/&lt;LevelName&gt;.xml from the current state of the game controllers and
	/// returns without writing when no level name is set. Sections are written in the order
	/// LevelLoad expects, although LevelLoad finds each one by name.
	/// </summary>
	public void LevelSave() {
		if (GameController.instance.LevelName==string.Empty) return;
		var savePath = Application.streamingAssetsPath+"/Levels/"+GameController.instance.LevelName+".xml";
		var i=0;
		var xml = new XmlDocument();
		xml.AppendChild(xml.CreateXmlDeclaration("1.0","utf-8",string.Empty));
		var attribute=(XmlAttribute)null;
		Dictionary<string,string> dict=null;

		var level = xml.CreateElement("level");
		xml.AppendChild(level);

//settings
		var settings = xml.CreateElement("settings");
		// Optional settings are written only when in use. LevelLoad treats an SFX key's presence
		// as true and does not read its "1" value.
		dict=new Dictionary<string,string>();
		dict.Add("back",GameController.instance.BackgroundImage==null?string.Empty:GameController.instance.BackgroundImage.name);
		dict.Add("limitMedium",TimerController.instance.TimeLimit_Medium.ToString());
		dict.Add("limitHard",TimerController.instance.TimeLimit_Hard.ToString());
		dict.Add("star1",TimerController.instance.Star1.ToString());
		dict.Add("star2",TimerController.instance.Star2.ToString());
		dict.Add("limitBonus",BonusController.instance.BonusTimeLimit.ToString());
		if (Inventory.instance.preloadedItems!=string.Empty) dict.Add("items",Inventory.instance.preloadedItems);
		// The road setting is "second texture:thickness:blur", and LevelLoad applies it only when
		// it splits into exactly three parts.
		if (EditorController.instance.TexturePath) dict.Add("road",EditorController.instance.TexturePathSecondTexture+":"+EditorController.instance.TexturePathThikness+":"+EditorController.instance.TexturePathBlur);
		if (iUI.instance.SFXSun) dict.Add("SFXSun","1");
		if (iUI.instance.SFXMoon) dict.Add("SFXMoon","1");
		if (iUI.instance.SFXRain) dict.Add("SFXRain","1");
		if (iUI.instance.SFXSnow) dict.Add("SFXSnow","1");
		if (iUI.instance.SFXAsh) dict.Add("SFXAsh","1");
		if (iUI.instance.SFXBird) dict.Add("SFXBird","1");
		if (iUI.instance.SFXCloud) dict.Add("SFXCloud","1");
		if (iUI.instance.SFXVignetting) dict.Add("SFXVignetting","1");
		// The fire setting is "first delay:next delay:max", and LevelLoad reads all three parts by
		// position.
		if (iUI.instance.Fires) dict.Add("Fire",iUI.instance.FiresFirstDelay+":"+iUI.instance.FiresNextDelay+":"+iUI.instance.FiresMax);
		foreach (KeyValuePair<string,string> kvp in dict) {
			attribute = xml.CreateAttribute(kvp.Key);
			attribute.Value = kvp.Value;
			settings.Attributes.Append(attribute); }
		level.AppendChild(settings);

		var resources = xml.CreateElement("resources");
		var attributeLevel = xml.CreateAttribute("level");
		// An all-zero resource array is written as an empty value, which FromString turns back
		// into six zeros on load.
		attributeLevel.Value=ToString(iUI.instance.ResourcesLevel);
		var attributeLimit = xml.CreateAttribute("limit");
		attributeLimit.Value=ToString(iUI.instance.ResourcesLimit);
		resources.Attributes.Append(attributeLevel);
		resources.Attributes.Append(attributeLimit);
		level.AppendChild(resources);

//task
		Task task=null;
		var tasks = xml.CreateElement("tasks");
		// Null tasks are skipped. LevelLoad recreates tasks in file order and reads each one back
		// by its position.
		for (i=0;i<TasksController.instance.GetTasksCount();i++) {
			task=TasksController.instance.GetTask(i);
			if (task==null) continue;
			var xtask=xml.CreateElement("task");
			dict=new Dictionary<string,string>();
			dict.Add("building",task.building);
			dict.Add("condition",task.condition);
			dict.Add("text",task.text);
			// Counter is written only when positive. resourceToCollect is written only when zero
			// or more, and LevelLoad sets it to -1 when the attribute is missing.
			if (task.counter>0) dict.Add("counter",task.counter.ToString());
			if (task.resourceToCollect>=0) dict.Add("resourceToCollect",task.resourceToCollect.ToString());
			foreach (KeyValuePair<string,string> kvp in dict) {
				attribute = xml.CreateAttribute(kvp.Key);
				attribute.Value = kvp.Value;
				xtask.Attributes.Append(attribute); }
			// The dictionary still holds the earlier keys, but XmlAttributeCollection.Append
			// replaces an attribute that has the same name, so the task ends up with one of each
			// plus the two hidden fields.
			if (task.hiddenTaskBuilding!=null) {
				dict.Add("hiddenbuilding",task.hiddenTaskBuilding);
				dict.Add("hiddencondition",task.hiddenTaskCondition);
				foreach (KeyValuePair<string,string> kvp in dict) {
					attribute = xml.CreateAttribute(kvp.Key);
					attribute.Value = kvp.Value;
					xtask.Attributes.Append(attribute); }
			}
			tasks.AppendChild(xtask);
		}
		level.AppendChild(tasks);

		var points = xml.CreateElement("points");
		// Waypoints are saved with their Index. Connections are listed as comma-separated indices,
		// for example "3,7", and LevelLoad resolves them only after all points exist.
		foreach (WayPoint p in WayPointsController.instance.WayPoints) {
			var xpoint = xml.CreateElement("point");
			dict=new Dictionary<string,string>();
			dict.Add("x",p.Pos.x.ToString());
			dict.Add("y",p.Pos.y.ToString());
			dict.Add("order",p.Order.ToString());
			dict.Add("index",p.Index.ToString());
			if (p.pathRadius>0) dict.Add("radius",p.pathRadius.ToString());
			if (p.pathBreak) dict.Add("break","1");
			if (p.pathDx>0) dict.Add("dx",p.pathDx.ToString());
			if (p.pathDy>0) dict.Add("dy",p.pathDy.ToString());
			// The exit flag marks the waypoint stored as the game's WayOut, and LevelLoad restores
			// WayOut from it.
			if (GameController.instance.WayOut==p) dict.Add("exit","1");
			var connect=string.Empty;
			foreach (WayPoint pp in p.ConnectedWayPoints) connect+=(connect==string.Empty?string.Empty:",")+pp.Index;
			if (connect!=string.Empty) dict.Add("connected",connect);
			foreach (KeyValuePair<string,string> kvp in dict) {
				attribute=xml.CreateAttribute(kvp.Key);
				attribute.Value=kvp.Value;
				xpoint.Attributes.Append(attribute);
			}
			points.AppendChild(xpoint);
		}
		level.AppendChild(points);

		var buildings = xml.CreateElement("buildings");
		foreach (var b in BuildingsController.instance.Buildings) {
			var bp=b as BuildingPlace;
			// Inactive objects that are not a BuildingPlace are skipped, as are active ones whose
			// buildingPlace is set. Buildings named CEBook, CEMorph or Gold are always written,
			// because LevelLoad decides their visibility itself.
			if (((!b.gameObject.activeSelf && !bp) || (b.gameObject.activeSelf && b.buildingPlace)) && (b.building.Name!="CEBook" && b.building.Name!="CEMorph" && b.building.Name!="Gold")) continue;
			var building = xml.CreateElement("building");
			dict=new Dictionary<string,string>();
			dict.Add("name",b.building.Name);
			dict.Add("level",b.Level.ToString());
			if (b.LevelMax>=0) dict.Add("levelmax",b.LevelMax.ToString());
			// A building attached to a waypoint stores that point's index in place of x and y.
			if (b.ConnectedPoint!=null) dict.Add("point",b.ConnectedPoint.Index.ToString());
			else { dict.Add("x",b.Pos.x.ToString());
			dict.Add("y",b.Pos.y.ToString()); }
			dict.Add("distance",b.Distance.ToString());
			dict.Add("angle",b.Angle.ToString());
			if (b.Skin>0) dict.Add("skin",b.Skin.ToString());
			if (b.Angle3D>0) dict.Add("angle3D",b.Angle3D.ToString());
			dict.Add("invert",b.Invert.ToString());
			// Merges the BuildingShort fields into the attribute dictionary and skips default
			// values: zero integers, -1 for skin and levelmax, false, empty strings and nulls. A
			// Dictionary<string,string> field is flattened into separate attributes. The indexer
			// overwrites keys already added, such as level.
			var lvlshort=BuildingShortFromBuilding(b);
			foreach(FieldInfo field in lvlshort.GetType().GetFields()) {
				var value=field.GetValue(lvlshort);
				var type=value==null?null:value.GetType();
				if (type==typeof(int) || type==typeof(long)) {
					// For example, a level of 0 is not written, and LevelLoad then leaves the
					// component's Level unchanged.
					if (Convert.ToInt64(value)==0) continue;
					if (Convert.ToInt64(value)==-1 && (field.Name=="skin" || field.Name=="levelmax")) continue; }
				else if (type==typeof(bool)) {
					if (!(bool)value) continue; }
				else if (type==typeof(string)) {
					if ((string)value==string.Empty) continue; }
				else if (type==typeof(Dictionary<string,string>)) {
					if (value==null) continue;
					foreach (var v in (Dictionary<string,string>)value)
						dict[v.Key]=v.Value;
					continue; }
				else if (value==null) continue;
				dict[field.Name]=value.ToString();
			}

			foreach (var kvp in dict) {
				attribute=xml.CreateAttribute(kvp.Key);
				attribute.Value=kvp.Value;
				building.Attributes.Append(attribute);
			}
			// Movable buildings get movable="1" followed by their MoveComponent attributes
			// prefixed "mc-". LevelLoad adds the component when it meets movable, before the
			// prefixed attributes, because attributes are appended in this order.
			var movable=b.GetComponent(typeof(MoveComponent));
			if (movable) {
				attribute=xml.CreateAttribute("movable");
				attribute.Value="1";
				building.Attributes.Append(attribute);
				var addp=((MoveComponent)movable).GetAttributes();
				if (addp!=null)
					foreach(var kvp in addp) {
						attribute=xml.CreateAttribute("mc-"+kvp.Key);
						attribute.Value=kvp.Value;
						building.Attributes.Append(attribute);
					}
			}
			buildings.AppendChild(building);
		}
		level.AppendChild(buildings);

		var environmentss = xml.CreateElement("environments");
		// Environment values equal to their defaults are omitted: Scale, ScaleX, ScaleY and Light
		// of 1, white Color and Invert false. LevelLoad only overwrites fields whose attribute is
		// present.
		foreach (var env in EnvController.instance.Environments) {
			var environment = xml.CreateElement("env");
			dict=new Dictionary<string,string>();
			dict.Add("name",env.Name);
			dict.Add("collection",env.Collection);
			dict.Add("order",env.Order.ToString());
			dict.Add("x",env.transform.position.x.ToString());
			dict.Add("y",env.transform.position.y.ToString());
			if (env.Scale!=1) dict.Add("Scale",env.Scale.ToString());
			if (env.ScaleX!=1) dict.Add("ScaleX",env.ScaleX.ToString());
			if (env.ScaleY!=1) dict.Add("ScaleY",env.ScaleY.ToString());
			if (env.Invert) dict.Add("Invert",env.Invert.ToString());
			if (env.Light!=1) dict.Add("Light",env.Light.ToString());
			if (env.Color!=Color.white) dict.Add("Color",env.Color.ToString());
			// An Angle3D of -1 suppresses both model and angle3D, and a zero model or angle is not
			// written either.
			if (env.Angle3D!=-1) {
				if (env.Model!=0) dict.Add("model",env.Model.ToString());
				if (env.Angle3D>0) dict.Add("angle3D",env.Angle3D.ToString());
			}
			
			var wf=env as EnvironmentWaterFoam;
			if (wf && wf.FoamAngle!=0) dict.Add("angleFoam",wf.FoamAngle.ToString());
			var bf=env as EnvButterfly;
			if (bf && bf.isFlying) dict.Add("isflying",bf.isFlying.ToString());
			foreach (KeyValuePair<string,string> kvp in dict) {
				attribute=xml.CreateAttribute(kvp.Key);
				attribute.Value=kvp.Value;
				environment.Attributes.Append(attribute); }
			environmentss.AppendChild(environment);
		}
		level.AppendChild(environmentss);
		
		// The cinemations section is written only when there is at least one cinemation, and
		// LevelLoad accepts a level that lacks it.
		if (CinemaController.instance.cinemations.Length>0) {
			var cinemations = xml.CreateElement("cinemations");
			level.AppendChild(cinemations);
			for (int y=0;y<CinemaController.instance.cinemations.Length;y++) {
				var cinemation = xml.CreateElement("cinemation");
				var cName = xml.CreateAttribute("name");
				var cLength = xml.CreateAttribute("length");
				cName.Value=CinemaController.instance.cinemations[y].name;
				cLength.Value=CinemaController.instance.cinemations[y].timeLength.ToString();
				cinemation.Attributes.Append(cName);
				cinemation.Attributes.Append(cLength);

				foreach (CinemaEvent ce in CinemaController.instance.cinemations[y].cinema) {
					var eve = xml.CreateElement("event");
					var dic=new Dictionary<string,XMLParamAdv>();
					// Every candidate parameter lists the event types it belongs to, and the loop
					// below drops the rest. For example, a dialogue event keeps type, start, text
					// and autoSwitch, which are the attributes LevelLoad reads for dialogues.
					dic["type"]=XMLPARAMADV(new cinemaTypes[]{cinemaTypes.cameraMove,cinemaTypes.unitMove,cinemaTypes.dialogue,cinemaTypes.fade},ce.type.ToString());
					dic["start"]=XMLPARAMADV(new cinemaTypes[]{cinemaTypes.cameraMove,cinemaTypes.unitMove,cinemaTypes.dialogue},ce.start.ToString());
					dic["length"]=XMLPARAMADV(new cinemaTypes[]{cinemaTypes.cameraMove},ce.length.ToString());
					dic["text"]=XMLPARAMADV(new cinemaTypes[]{cinemaTypes.dialogue},ce.dialogueText);
					dic["autoSwitch"]=XMLPARAMADV(new cinemaTypes[]{cinemaTypes.dialogue},ce.dialogueAutoSwitch?"1":"0");
					dic["startP"]=XMLPARAMADV(new cinemaTypes[]{cinemaTypes.cameraMove},ce.camStartPos.x+","+ce.camStartPos.y);
					dic["endP"]=XMLPARAMADV(new cinemaTypes[]{cinemaTypes.cameraMove},ce.camEndPos.x+","+ce.camEndPos.y);
					dic["scale"]=XMLPARAMADV(new cinemaTypes[]{cinemaTypes.cameraMove},ce.camStartScale+","+ce.camEndScale);
					// Unit-move events add fields by animation type, mirroring the branches
					// LevelLoad uses for stay, go, anim and rotate.
					if (ce.type==cinemaTypes.unitMove) {
						dic["unitType"]=XMLPARAMADV(new cinemaTypes[]{cinemaTypes.unitMove},ce.unitType);
						dic["animType"]=XMLPARAMADV(new cinemaTypes[]{cinemaTypes.unitMove},ce.unitAnimType.ToString());
						var atype=ce.unitAnimType;
						if (atype==unitAnimTypes.stay) {
							dic["startWP"]=XMLPARAMADV(new cinemaTypes[]{cinemaTypes.unitMove},ce.unitStartWP.ToString());
						} else if (atype==unitAnimTypes.go) {
							dic["startWP"]=XMLPARAMADV(new cinemaTypes[]{cinemaTypes.unitMove},ce.unitStartWP.ToString());
							dic["endWP"]=XMLPARAMADV(new cinemaTypes[]{cinemaTypes.unitMove},ce.unitEndWP.ToString());
						} else if (atype==unitAnimTypes.anim) {
							dic["animation"]=XMLPARAMADV(new cinemaTypes[]{cinemaTypes.unitMove},ce.unitAnimation.ToString());
						} else if (atype==unitAnimTypes.rotate) {
							dic["rotateFrom"]=XMLPARAMADV(new cinemaTypes[]{cinemaTypes.unitMove},ce.unitRotateFrom.ToString());
							dic["rotateTo"]=XMLPARAMADV(new cinemaTypes[]{cinemaTypes.unitMove},ce.unitRotateTo.ToString());
						}
						if (ce.gptype!=-1) dic["gptype"]=XMLPARAMADV(new cinemaTypes[]{cinemaTypes.unitMove},ce.gptype.ToString());
						if (ce.gpback!=-1) dic["gpback"]=XMLPARAMADV(new cinemaTypes[]{cinemaTypes.unitMove},ce.gpback.ToString());
					}

// An entry becomes an attribute only when quavaNia.Contains returns true for its type list and the
// event's type.
foreach (KeyValuePair<string,XMLParamAdv> kvp in dic)
					if (quavaNia.Contains(kvp.Value.type,ce.type)) {
						attribute = xml.CreateAttribute(kvp.Key);
						attribute.Value = kvp.Value.param;
						eve.Attributes.Append(attribute);
					}
					cinemation.AppendChild(eve);
				}
				cinemations.AppendChild(cinemation);
			}
		}
		// Each crafting set becomes a craftingitem element named after the set, with one itempart
		// child per item name in order.
		if (CraftingPanel.instance.CraftingItems.Length>0) {
			var crafting = xml.CreateElement("crafting");
			level.AppendChild(crafting);
			foreach (var setItems in CraftingPanel.instance.CraftingItems) {
				var xmlSet = xml.CreateElement("craftingitem");
				var nameSet = xml.CreateAttribute("name");
				nameSet.Value=setItems.Name;
				xmlSet.Attributes.Append(nameSet);
				foreach (var item in setItems.Items) {
					var xmlItem = xml.CreateElement("itempart");
					var nameItem = xml.CreateAttribute("name");
					nameItem.Value=item;
					xmlItem.Attributes.Append(nameItem);
					xmlSet.AppendChild(xmlItem);
				}
				crafting.AppendChild(xmlSet);
			}
		}
		// This section is written only when the panel instance exists and holds at least one set,
		// and it has the same layout as the crafting section.
		if (MultyItemPanel.instance && MultyItemPanel.instance.MultyItems.Length>0) {
			var xmultyitems = xml.CreateElement("multyitems");
			level.AppendChild(xmultyitems);
			foreach (var setItems in MultyItemPanel.instance.MultyItems) {
				var xmlSet = xml.CreateElement("multyitem");
				var nameSet = xml.CreateAttribute("name");
				nameSet.Value=setItems.Name;
				xmlSet.Attributes.Append(nameSet);
				foreach (var item in setItems.Items) {
					var xmlItem = xml.CreateElement("itempart");
					var nameItem = xml.CreateAttribute("name");
					nameItem.Value=item;
					xmlItem.Attributes.Append(nameItem);
					xmlSet.AppendChild(xmlItem);
				}
				xmultyitems.AppendChild(xmlSet);
			}
		}
		var actionss=GameController.instance.Actions;
		// An action becomes a trigger element keyed either by item or by building plus condition,
		// with one event child per ActionEvent. Buildings are referenced as "Name#index" using
		// GetBuildingIndex2, and LevelLoad splits on '#' and resolves them with
		// GetBuildingByIndex.
		if (actionss!=null && actionss.Length>0) { var xactions = xml.CreateElement("actions");
			level.AppendChild(xactions);
			foreach (var act in actionss) {
				var xaction = xml.CreateElement("trigger");
				xactions.AppendChild(xaction);
				if (act.item!=null) {
					attribute=xml.CreateAttribute("item");
					attribute.Value=act.item;
					xaction.Attributes.Append(attribute);
				} else {
					var attributeName = xml.CreateAttribute("building");
					var attributeCondition = xml.CreateAttribute("condition");
					attributeName.Value=act.b.building.Name+"#"+BuildingsController.instance.GetBuildingIndex2(act.b);
					attributeCondition.Value=act.condition;
					xaction.Attributes.Append(attributeName);
					xaction.Attributes.Append(attributeCondition);
				}
				
				foreach (var evt in act.events) {
					var xevent = xml.CreateElement("event");
					var attributeBuilding = xml.CreateAttribute("building");
					var attributeEvent = xml.CreateAttribute("event");
					attributeBuilding.Value=evt.b.building.Name+"#"+BuildingsController.instance.GetBuildingIndex2(evt.b);
					attributeEvent.Value=evt.@event;
					xevent.Attributes.Append(attributeBuilding);
					xevent.Attributes.Append(attributeEvent);
					xaction.AppendChild(xevent);
				}
			}
		}
		xml.Save(savePath);
	}

	public void LevelLoad() {
		LevelLoad(null);
	}

	/// <summary>
	/// Loads Levels/&lt;LevelName&gt;.xml into the controllers. It calls Reset before reading, so a
	/// malformed file leaves a reset game with nothing loaded. The order matters: waypoints come
	/// before buildings that reference them, and buildings come before actions that point at them.
	/// UI, music, SetupGame and then onLoad run last.
	/// </summary>
	public void LevelLoad(Action onLoad) {
		if (GameController.instance.LevelName==string.Empty) return;
GameController.instance.Reset();
		var xml = new XmlDocument();
		var attribute=(XmlAttribute)null;
		var loadPath = Application.streamingAssetsPath+"/Levels/"+GameController.instance.LevelName+".xml";
		try {
			xml.Load(loadPath);
		} catch (XmlException e) {
			Debug.LogWarning(e);
			return;
		}

		var level = xml.SelectSingleNode("level");
		var bn = string.Empty;

		var attributes=level.SelectSingleNode("settings").Attributes;
		// The settings node and its back attribute must be present; the other settings are
		// optional.
		var back=attributes.GetNamedItem("back").Value;
		GameController.instance.SetBackground(back);

		if (attributes.GetNamedItem("limitMedium")!=null) TimerController.instance.TimeLimit_Medium=UnityBuiltins.parseInt(attributes.GetNamedItem("limitMedium").Value);
		if (attributes.GetNamedItem("limitHard")!=null) TimerController.instance.TimeLimit_Hard=UnityBuiltins.parseInt(attributes.GetNamedItem("limitHard").Value);
		if (attributes.GetNamedItem("star1")!=null) TimerController.instance.Star1=UnityBuiltins.parseInt(attributes.GetNamedItem("star1").Value);
		if (attributes.GetNamedItem("star2")!=null) TimerController.instance.Star2=UnityBuiltins.parseInt(attributes.GetNamedItem("star2").Value);
		if (attributes.GetNamedItem("limitBonus")!=null) BonusController.instance.BonusTimeLimit=UnityBuiltins.parseInt(attributes.GetNamedItem("limitBonus").Value);
		if (attributes.GetNamedItem("road")!=null) {
			var road=attributes.GetNamedItem("road").Value.Split(':');
			if (road.Length==3) {
				EditorController.instance.TexturePath=true;
				EditorController.instance.TexturePathSecondTexture=road[0];
				EditorController.instance.TexturePathThikness=UnityBuiltins.parseInt(road[1]);
				EditorController.instance.TexturePathBlur=UnityBuiltins.parseInt(road[2]);
			}
		} else {
			// Without a road attribute, as LevelSave writes a level whose road was off, texture
			// paths are turned off.
			EditorController.instance.TexturePath=false;
		}
		if (attributes.GetNamedItem("items")!=null) {
			Inventory.instance.preloadedItems=attributes.GetNamedItem("items").Value;
			Inventory.instance.SetupPreloadedItems();
		}
		// SFX flags are reset on every load: the attribute's presence sets true and its absence
		// sets false, whatever value it holds.
		iUI.instance.SFXSun=attributes.GetNamedItem("SFXSun")!=null?true:false;
		iUI.instance.SFXMoon=attributes.GetNamedItem("SFXMoon")!=null?true:false;
		iUI.instance.SFXRain=attributes.GetNamedItem("SFXRain")!=null?true:false;
		iUI.instance.SFXSnow=attributes.GetNamedItem("SFXSnow")!=null?true:false;
		iUI.instance.SFXAsh=attributes.GetNamedItem("SFXAsh")!=null?true:false;
		iUI.instance.SFXBird=attributes.GetNamedItem("SFXBird")!=null?true:false;
		iUI.instance.SFXCloud=attributes.GetNamedItem("SFXCloud")!=null?true:false;
		iUI.instance.SFXVignetting=attributes.GetNamedItem("SFXVignetting")!=null?true:false;
		// When Fire is absent, Fires and its delays keep their current values rather than being
		// turned off.
		if (attributes.GetNamedItem("Fire")!=null) {
			iUI.instance.Fires=true;
			iUI.instance.FiresFirstDelay=UnityBuiltins.parseInt(attributes.GetNamedItem("Fire").Value.Split(':')[0]);
			iUI.instance.FiresNextDelay=UnityBuiltins.parseInt(attributes.GetNamedItem("Fire").Value.Split(':')[1]);
			iUI.instance.FiresMax=UnityBuiltins.parseInt(attributes.GetNamedItem("Fire").Value.Split(':')[2]);
		}

		iUI.instance.ResourcesLevel=FromString(level.SelectSingleNode("resources").Attributes.GetNamedItem("level").Value);
		iUI.instance.ResourcesLimit=FromString(level.SelectSingleNode("resources").Attributes.GetNamedItem("limit").Value);
		iUI.instance.Resources=iUI.instance.ResourcesLevel;

//points
		var xmlpoints = level.SelectSingleNode("points").SelectNodes("point");
		// Points are created first and their connections collected by Index. Connections are
		// linked in a second pass, so a point may list a waypoint that appears later in the file.
		// The index attribute must come before connected, as LevelSave writes it, and a repeated
		// index makes dict.Add throw.
		if (xmlpoints!=null) {
			var dict=new Dictionary<int,int[]>();
			var point=(WayPoint)null;
			var p=new int[0];
			foreach (XmlNode h in xmlpoints) {
				point=WayPointsController.instance.Add();
				foreach (XmlAttribute a in h.Attributes) {
					var name=a.Name;
					// Each attribute is matched by name. X and y change the Pos copy, which is
					// written back because Pos is read as a value.
					if (name=="index") { point.Index=UnityBuiltins.parseInt(a.Value); }
					else if (name=="radius") { point.pathRadius=UnityBuiltins.parseInt(a.Value); }
					else if (name=="dx") { point.pathDx=UnityBuiltins.parseInt(a.Value); }
					else if (name=="dy") { point.pathDy=UnityBuiltins.parseInt(a.Value); }
					else if (name=="break") { point.pathBreak=true; }
					else if (name=="x") { var v=UnityBuiltins.parseInt(a.Value); var vv=point.Pos; vv.x=v; point.Pos=vv; }
					else if (name=="y") { var v=UnityBuiltins.parseInt(a.Value); var vv=point.Pos; vv.y=v; point.Pos=vv; }
					else if (name=="order") { point.Order=UnityBuiltins.parseInt(a.Value); }
					else if (name=="exit") { GameController.instance.WayOut=point; }
					else if (name=="connected") {
						var cs=a.Value.Split(',');
						p=new int[0];
						foreach (var c in cs) p=p.Concat(new int[1]{UnityBuiltins.parseInt(c)}).ToArray();
						dict.Add(point.Index,p);
					}
					else Debug.LogWarning(string.Format("{0} - {1}:{2}","Unknown waypoint param : ",a.Name,a.Value));
				}
			}
			// Each stored index list is resolved through GetByIndex and appended to the point's
			// existing ConnectedWayPoints.
			foreach (int key in dict.Keys) {
				var all=WayPointsController.instance.GetByIndex(key);
				foreach (int i in dict[key]) {
					all.ConnectedWayPoints=all.ConnectedWayPoints.Concat(new WayPoint[1]{WayPointsController.instance.GetByIndex(i)}).ToArray();
				}
			}
		}
		GameController.instance.SetBackground(back);

		var xmlBuldings = level.SelectSingleNode("buildings");
		var xmlBuilds = xmlBuldings.SelectNodes("building");
		foreach (XmlNode b in xmlBuilds) {
			bn=b.Attributes.GetNamedItem("name").Value;
			// The CE level index is used only for CEMorph and CEBook. In CE mode, index c selects
			// flag c-1, so the first CE level uses slot 0.
			var c =CEController.instance.GetLevelIndexByName(GameController.instance.LevelName);
var s=BuildingsController.instance.Add(bn);
// CEMorph and CEBook are hidden outside CE mode. In CE mode they are hidden only when this level's
// matching morph or collect flag is already set.
if (bn=="CEMorph" || bn=="CEBook") {
if (GameModes.instance.CE) {
 if (c>0 && bn=="CEMorph" && CEController.instance.MorphObjects[c-1] ||
 c>0 && bn=="CEBook" && CEController.instance.CollectObjects[c-1]) s.gameObject.SetActive(false);
}
else s.gameObject.SetActive(false);
}
else if (s==null) { print("Возможно здание \""+bn+"\" уже отсутствует в редакторе. Пересохраните уровень."); continue; }
			// Attributes are applied in file order. Names not handled here go to SetAttribute, and
			// names starting with "mc-" go to the MoveComponent without their three-character
			// prefix, which works only after a movable attribute has added the component.
			foreach (XmlAttribute a in b.Attributes) {
				var name=a.Name;
				if (name=="name") { continue; }
				else if (name=="level") s.Level=UnityBuiltins.parseInt(a.Value);
				else if (name=="levelmax") s.LevelMax=UnityBuiltins.parseInt(a.Value);
				else if (name=="order") { continue; }
				else if (name=="point") { s.ConnectedPoint=WayPointsController.instance.GetByIndex(UnityBuiltins.parseInt(a.Value)); }
				else if (name=="x") { var v=UnityBuiltins.parseInt(a.Value); var vv=s.Pos; vv.x=v; s.Pos=vv; }
				else if (name=="y") { var v=UnityBuiltins.parseInt(a.Value); var vv=s.Pos; vv.y=v; s.Pos=vv; }
				else if (name=="distance") s.Distance=UnityBuiltins.parseInt(a.Value);
				else if (name=="skin") { s.Skin=UnityBuiltins.parseInt(a.Value); }
				else if (name=="angle") s.Angle=UnityBuiltins.parseInt(a.Value);
				else if (name=="angle3D") s.Angle3D=UnityBuiltins.parseInt(a.Value);
				else if (name=="invert") s.Invert=a.Value=="True"?true:false;
				else if (name=="altresgenanim") s.building.AlternativeResGenAnim=a.Value=="True"?true:false;
				else if (name=="message") {
					var param=ItemNeedFromString(a.Value);
					if (param!=null) {
						foreach (int lvl in param.Keys) {
							var p=param[lvl];
							var pp=p.Split(';');
							var x=UnityBuiltins.parseFloat(pp[1]);
							var y=UnityBuiltins.parseFloat(pp[2]);
s.building.LevelParams[lvl].Message=true;
							s.building.LevelParams[lvl].MessagePos=new Vector2(x,y);
						}
					}
				}
				else if (name=="messagetypecoins") {
					var param=ItemNeedFromString(a.Value);
					if (param!=null) {
						foreach (int lvl in param.Keys) {
							s.building.LevelParams[lvl].MessageTypeCoins=param[lvl]=="True"?true:false;
						}
					}
				}
				else if (name=="itemneed") {
					var param=ItemNeedFromString(a.Value);
					if (param!=null) {
						foreach (int lvl in param.Keys) {
							s.building.LevelParams[lvl].ItemNeed=param[lvl];
						}
					}
				}
				else if (name=="items") {
					var param=GiveItemFromString(a.Value);
					if (param!=null) {
						foreach (int lvl in param.Keys) {
							s.building.LevelParams[lvl].GiveItems=param[lvl];
						}
					}
				}
				else if (name=="workpoints") {
					var param=WorkPointFromString(a.Value);
					if (param!=null) {
						foreach (int lvl in param.Keys) {
							s.building.LevelParams[lvl].WorkPoints=param[lvl];
						}
					}
				}
				else if (name=="clouds") {
					var param=CloudFromString(a.Value);
					if (param!=null) {
						foreach (int lvl in param.Keys) {
							s.building.LevelParams[lvl].cloud=param[lvl];
						}
					}
				}
				else if (name=="exchangeresources") {
					var param=ExchangeResourcesFromString(a.Value);
					if (param!=null) {
						foreach (int lvl in param.Keys) {
							s.building.LevelParams[lvl].ExchangeResources=param[lvl];
						}
					}
				}
				else if (name=="drop") {
					var param=ResourcesFromString(a.Value);
					if (param!=null) {
						foreach (int lvl in param.Keys) {
							s.building.LevelParams[lvl].Drop=param[lvl];
						}
					}
				}
				else if (name=="secretitem") {
					var param=GiveSecretItemFromString(a.Value);
					if (param!=null) {
						foreach (int lvl in param.Keys) {
							s.building.LevelParams[lvl].GiveSecretItems=param[lvl];
						}
					}
				}
				else if (name=="fire") {
					// A bare "*" is skipped. Otherwise FireFromString needs the '*' separator, and
					// it is applied as in BuildingShortToBuilding.
					if (a.Value=="*") continue;
					var param=FireFromString(a.Value);
					foreach (int lvl in param.firePoints.Keys) {
						s.building.LevelParams[lvl].FirePoints=param.firePoints[lvl];
					}
					foreach (Vector2 v in param.fireagain) {
						s.building.LevelParams[(int)v.x].FireAgain=(int)v.y;
						s.building.LevelParams[(int)v.x].CanFire=true;
					}
				}
				else if (name=="movable") {
					if (a.Value=="1") s.gameObject.AddComponent(typeof(MoveComponent));
				}
				else {
					var isMove=a.Name.StartsWith("mc-");
					if (!isMove) {
						if (!s.SetAttribute(a.Name,a.Value)) Debug.LogWarning("Unknown building param : "+s.building.Name+" - "+a.Name+":"+a.Value);
					} else {
						var movesc=(MoveComponent)s.gameObject.GetComponent(typeof(MoveComponent));
						if (movesc && !movesc.SetAttribute(a.Name.Substring(3),a.Value)) Debug.LogWarning("Unknown movebuilding param : "+s.building.Name+" - "+a.Name+":"+a.Value);
					}
				}
			}
			// LateInit runs after every attribute has been applied, so it sees the final level,
			// position and parameters.
			s.LateInit();
		}

		var xmlEnvironmentss = level.SelectSingleNode("environments");
		var xmlEnv = xmlEnvironmentss.SelectNodes("env");
		foreach (XmlNode en in xmlEnv) {
			var nameEnv = en.Attributes.GetNamedItem("name").Value;
			var collection = en.Attributes.GetNamedItem("collection").Value;
var s=EnvController.instance.Add(nameEnv,collection);
			if (!s) { print("окружение не найдено: "+nameEnv+" - "+collection); continue; }
// Positions are rounded to whole units when an environment is loaded.
s.Pos=new Vector2(Mathf.Round(UnityBuiltins.parseFloat(en.Attributes.GetNamedItem("x").Value)),Mathf.Round(UnityBuiltins.parseFloat(en.Attributes.GetNamedItem("y").Value)));
			attribute=(XmlAttribute)(en.Attributes.GetNamedItem("order"));
			if (attribute!=null) s.Order=UnityBuiltins.parseInt(attribute.Value);

			attribute=(XmlAttribute)(en.Attributes.GetNamedItem("Scale"));
			if (attribute!=null) s.Scale=UnityBuiltins.parseFloat(attribute.Value);
			attribute=(XmlAttribute)(en.Attributes.GetNamedItem("ScaleX"));
			if (attribute!=null) s.ScaleX=UnityBuiltins.parseFloat(attribute.Value);
			attribute=(XmlAttribute)(en.Attributes.GetNamedItem("ScaleY"));
			if (attribute!=null) s.ScaleY=UnityBuiltins.parseFloat(attribute.Value);
			attribute=(XmlAttribute)(en.Attributes.GetNamedItem("Invert"));
			if (attribute!=null) s.Invert=true;
			attribute=(XmlAttribute)(en.Attributes.GetNamedItem("Light"));
			if (attribute!=null) s.Light=UnityBuiltins.parseFloat(attribute.Value);
			attribute=(XmlAttribute)(en.Attributes.GetNamedItem("Color"));
			if (attribute!=null) s.Color=parseColor(attribute.Value);
			attribute=(XmlAttribute)(en.Attributes.GetNamedItem("angle3D"));
			if (attribute!=null) s.Angle3D=UnityBuiltins.parseFloat(attribute.Value);
			attribute=(XmlAttribute)(en.Attributes.GetNamedItem("model"));
			if (attribute!=null) s.Model=(int)UnityBuiltins.parseFloat(attribute.Value);

			var wf=s as EnvironmentWaterFoam;
			if (wf) {
				attribute=(XmlAttribute)(en.Attributes.GetNamedItem("angleFoam"));
				if (attribute!=null) wf.FoamAngle=UnityBuiltins.parseFloat(attribute.Value);
			}
			var bf=s as EnvButterfly;
			if (bf) {
				attribute=(XmlAttribute)(en.Attributes.GetNamedItem("isflying"));
				if (attribute!=null) bf.setFlying();
			}

			
		}
// Existing cinemations are cleared before any are read, so a level without the section ends up
// with none.
CinemaController.instance.Clear();
		if (level.SelectSingleNode("cinemations")!=null)
		foreach (XmlNode h in level.SelectSingleNode("cinemations").SelectNodes("cinemation")) {
			var name=h.Attributes.GetNamedItem("name").Value;
			var length=UnityBuiltins.parseInt(h.Attributes.GetNamedItem("length").Value);
			var c=CinemaController.instance.AddCinema(name,length);
			foreach (XmlNode hh in h.SelectNodes("event")) {
				// Which attributes are read depends on the parsed type, matching the fields
				// LevelSave writes for that type; fade events carry no extra data.
				var ce=new CinemaEvent(hh.Attributes.GetNamedItem("type").Value);
				var t=ce.type;
				if (t==cinemaTypes.cameraMove) {
					ce.start=UnityBuiltins.parseInt(hh.Attributes.GetNamedItem("start").Value);
					ce.length=UnityBuiltins.parseInt(hh.Attributes.GetNamedItem("length").Value);
					var s0=(string)null;
					var ss=(string[])null;
					s0=hh.Attributes.GetNamedItem("startP").Value;
					ss=s0.Split(',');
					ce.camStartPos=new Vector2(UnityBuiltins.parseFloat(ss[0]),UnityBuiltins.parseFloat(ss[1]));
					s0=hh.Attributes.GetNamedItem("endP").Value;
					ss=s0.Split(',');
					ce.camEndPos=new Vector2(UnityBuiltins.parseFloat(ss[0]),UnityBuiltins.parseFloat(ss[1]));
					s0=hh.Attributes.GetNamedItem("scale").Value;
					ss=s0.Split(',');
					ce.camStartScale=UnityBuiltins.parseFloat(ss[0]);
					ce.camEndScale=UnityBuiltins.parseFloat(ss[1]);
				} else if (t==cinemaTypes.dialogue) {
					ce.start=UnityBuiltins.parseInt(hh.Attributes.GetNamedItem("start").Value);
					ce.dialogueText=hh.Attributes.GetNamedItem("text").Value;
					ce.dialogueAutoSwitch=hh.Attributes.GetNamedItem("autoSwitch").Value=="1"?true:false;
				} else if (t==cinemaTypes.unitMove) {
					ce.start=UnityBuiltins.parseInt(hh.Attributes.GetNamedItem("start").Value);
					ce.unitType=hh.Attributes.GetNamedItem("unitType").Value;
					var att=hh.Attributes.GetNamedItem("animType").Value;
					if (att=="stay") {
						ce.unitAnimType=unitAnimTypes.stay;
						ce.unitStartWP=UnityBuiltins.parseInt(hh.Attributes.GetNamedItem("startWP").Value);
					} else if (att=="go") {
						ce.unitAnimType=unitAnimTypes.go;
						ce.unitStartWP=UnityBuiltins.parseInt(hh.Attributes.GetNamedItem("startWP").Value);
						ce.unitEndWP=UnityBuiltins.parseInt(hh.Attributes.GetNamedItem("endWP").Value);
					} else if (att=="anim") {
						ce.unitAnimType=unitAnimTypes.anim;
						ce.unitAnimation=UnityBuiltins.parseInt(hh.Attributes.GetNamedItem("animation").Value);
					} else if (att=="rotate") {
						ce.unitAnimType=unitAnimTypes.rotate;
						ce.unitRotateFrom=UnityBuiltins.parseInt(hh.Attributes.GetNamedItem("rotateFrom").Value);
						ce.unitRotateTo=UnityBuiltins.parseInt(hh.Attributes.GetNamedItem("rotateTo").Value);
					}
					var att0=(XmlAttribute)(hh.Attributes.GetNamedItem("gptype"));
					if (att0!=null) {
						ce.gptype=UnityBuiltins.parseInt(att0.Value);
					}
					att0=(XmlAttribute)(hh.Attributes.GetNamedItem("gpback"));
					if (att0!=null) {
						ce.gpback=UnityBuiltins.parseInt(att0.Value);
					}
				} else if (t==cinemaTypes.fade) {
				}
				c.cinema.Add(ce);
			}
		}

		var xmlCrafting = level.SelectSingleNode("crafting");
		if (xmlCrafting!=null) {
			var xmlItems = xmlCrafting.SelectNodes("craftingitem");
			foreach (XmlNode xmlItem in xmlItems) {
				var name=xmlItem.Attributes.GetNamedItem("name").Value;
				var items=new string[0];
				var xmlItemParts = xmlItem.SelectNodes("itempart");
				foreach (XmlNode xmlItemPart in xmlItemParts) {
					items=items.Concat(new string[1]{xmlItemPart.Attributes.GetNamedItem("name").Value}).ToArray();
				}
				// Sets are appended to CraftingPanel's existing list, which this method does not
				// clear.
				CraftingPanel.instance.CraftingItems=CraftingPanel.instance.CraftingItems.Concat(new CraftingItem[1]{new CraftingItem(name,items)}).ToArray();
			}
		}
		var xmlMultyitems = level.SelectSingleNode("multyitems");
		if (xmlMultyitems!=null) {
			var xmlItems = xmlMultyitems.SelectNodes("multyitem");
			foreach (XmlNode xmlItem in xmlItems) {
				var name=xmlItem.Attributes.GetNamedItem("name").Value;
				var items=new string[0];
				var xmlItemParts = xmlItem.SelectNodes("itempart");
				foreach (XmlNode xmlItemPart in xmlItemParts) {
					items=items.Concat(new string[1]{xmlItemPart.Attributes.GetNamedItem("name").Value}).ToArray();
				}
				// Multy-item sets are appended to the panel's existing list in the same way.
				MultyItemPanel.instance.MultyItems=MultyItemPanel.instance.MultyItems.Concat(new MultyItem[1]{new MultyItem(name,items)}).ToArray();
			}
		}

		var xmlActions = level.SelectSingleNode("actions");
		if (xmlActions!=null){
			var actions=new ActionTrigger[0];
			foreach (XmlNode xmlAction in xmlActions.SelectNodes("trigger")) {
				var act=(ActionTrigger)null;
				// A trigger with a building attribute reads "Name#index" and its condition;
				// otherwise an item trigger is built with no building.
				if (xmlAction.Attributes.GetNamedItem("building")!=null) {
					var attributeBuilding = xmlAction.Attributes.GetNamedItem("building").Value.Split('#');
					act=new ActionTrigger(BuildingsController.instance.GetBuildingByIndex(attributeBuilding[0],UnityBuiltins.parseInt(attributeBuilding[1])));
					act.condition=xmlAction.Attributes.GetNamedItem("condition").Value;
				}
				else if (xmlAction.Attributes.GetNamedItem("item")!=null) {
					act=new ActionTrigger(null);
					act.item=xmlAction.Attributes.GetNamedItem("item").Value;
				}
				var events=new ActionEvent[0];
				foreach (XmlNode xmlEvt in xmlAction.SelectNodes("event")) {
					var attributeBuilding = xmlEvt.Attributes.GetNamedItem("building").Value.Split('#');
					var @event=new ActionEvent(BuildingsController.instance.GetBuildingByIndex(attributeBuilding[0],UnityBuiltins.parseInt(attributeBuilding[1])));
					@event.@event=xmlEvt.Attributes.GetNamedItem("event").Value;
					events=events.Concat(new ActionEvent[1]{@event}).ToArray();
				}
				act.events=events;
				actions=actions.Concat(new ActionTrigger[1]{act}).ToArray();
			}
			// The action list replaces GameController's actions only when the file has an actions
			// section.
			GameController.instance.Actions=actions;
		}

// Counts tasks in file order. TasksController.Add takes no resourceToCollect, so each new task is
// fetched back by this position and the value is set afterwards, with -1 when the attribute is
// absent.
var tt=0;
var xmlTasks = level.SelectSingleNode("tasks");
if (xmlTasks!=null && xmlTasks.SelectNodes("task")!=null) { var xmlTask=xmlTasks.SelectNodes("task");
		foreach (XmlNode t in xmlTask) {
			TasksController.instance.Add(t.Attributes.GetNamedItem("building").Value,t.Attributes.GetNamedItem("condition").Value,
			t.Attributes.GetNamedItem("text").Value,
			t.Attributes.GetNamedItem("counter")==null?0:UnityBuiltins.parseInt(t.Attributes.GetNamedItem("counter").Value),
			t.Attributes.GetNamedItem("hiddenbuilding")==null?string.Empty:t.Attributes.GetNamedItem("hiddenbuilding").Value,
			t.Attributes.GetNamedItem("hiddencondition")==null?string.Empty:t.Attributes.GetNamedItem("hiddencondition").Value);
			var task=(Task)(null);
			if (t.Attributes.GetNamedItem("resourceToCollect")==null) {
				task=TasksController.instance.GetTask(tt); if (task!=null) task.resourceToCollect=-1;
			} else {
				task=TasksController.instance.GetTask(tt);
				if (task!=null) task.resourceToCollect=UnityBuiltins.parseInt(t.Attributes.GetNamedItem("resourceToCollect").Value);
			}
			tt++;
		}
}
// These final steps run after all sections are in place: the editor is refreshed if active, the UI
// timer is set, music starts as a coroutine, the game is set up, and then the optional callback
// runs.
if (EditorController.instance.Active) EditorController.instance.OnEnable();
		iUI.instance.SetupUITimer();
		StartCoroutine(CallSound.instance.SetupLevelMusic());

GameController.instance.SetupGame();
if (onLoad!=null) onLoad();
	}

	/// <summary>
	/// Reads comma-separated entries in one of two forms. "level:name:r0:…:r5" gives eight parts
	/// and a cost of six amounts. "level:name:x" gives three parts, where an empty x means six
	/// zeros and anything else is passed to GiveItem as text. Entries for the same level are
	/// appended in order. Any other part count logs and returns null, as does any exception.
	/// </summary>
	public Dictionary<int,GiveItem[]> GiveItemFromString(string s) {
		var dict=new Dictionary<int,GiveItem[]>();
		try {
			foreach (var p in s.Split(',')) {
				var ss=p.Split(':');
				if (!dict.ContainsKey(UnityBuiltins.parseInt(ss[0]))) dict[UnityBuiltins.parseInt(ss[0])]=new GiveItem[0];
				// The inner else belongs to the length-3 check, and the final else handles every
				// other part count. For example, "2:axe:1:0:0:0:0:0" gives level 2 an axe costing
				// {1,0,0,0,0,0}, and "2:axe:" gives one with six zero costs.
				if (ss.Length==8) dict[UnityBuiltins.parseInt(ss[0])]=dict[UnityBuiltins.parseInt(ss[0])].Concat(new GiveItem[1]{new GiveItem(ss[1],new int[6]{UnityBuiltins.parseInt(ss[2]),UnityBuiltins.parseInt(ss[3]),UnityBuiltins.parseInt(ss[4]),UnityBuiltins.parseInt(ss[5]),UnityBuiltins.parseInt(ss[6]),UnityBuiltins.parseInt(ss[7])})}).ToArray();
				else if (ss.Length==3) if (ss[2]==string.Empty) dict[UnityBuiltins.parseInt(ss[0])]=dict[UnityBuiltins.parseInt(ss[0])].Concat(new GiveItem[1]{new GiveItem(ss[1],new int[6])}).ToArray();
				else dict[UnityBuiltins.parseInt(ss[0])]=dict[UnityBuiltins.parseInt(ss[0])].Concat(new GiveItem[1]{new GiveItem(ss[1],ss[2])}).ToArray();
				else { Debug.Log("Неверное количество параметров предметов здания: "+ss.Length);
					return null; }
			}
		} catch (Exception) {
			return null;
		}
		return dict;
	}

	/// <summary>
	/// Writes the two forms GiveItemFromString reads. CostType 0 joins the cost with ':', and an
	/// all-zero cost becomes an empty last part, so "2:axe:" reads back as six zeros. CostType 1
	/// writes CostItem. Other cost types are not written.
	/// </summary>
	public string GiveItemToString(Dictionary<int,GiveItem[]> dict) {
		var s=string.Empty;
		foreach (int level in dict.Keys) {
			var items=dict[level];
			foreach (var item in items) {
				if (item.CostType==0) s+=(s==string.Empty?level.ToString()+":":","+level+":")+item.Name+":"+ToString(item.Cost,':');
				else if (item.CostType==1) s+=(s==string.Empty?level.ToString()+":":","+level+":")+item.Name+":"+item.CostItem;
			}
		}
		return s;
	}
	
	/// <summary>
	/// Each entry must be "level:x:y:angle"; any other part count logs and returns null. An empty
	/// string gives an empty dictionary, which lets FireFromString accept fire data with no points.
	/// </summary>
	public Dictionary<int,WorkPoint[]> WorkPointFromString(string s) {
		var dict=new Dictionary<int,WorkPoint[]>();
		if (s!=string.Empty) {
		try {
			var sss=s.Split(',');
			foreach (var p in sss) {
				var ss=p.Split(':');
				if (ss.Length!=4) {
					Debug.Log("Неверное количество параметров точек подхода к зданию: "+p);
					return null;
				}
				if (!dict.ContainsKey(UnityBuiltins.parseInt(ss[0]))) dict[UnityBuiltins.parseInt(ss[0])]=new WorkPoint[0];
				dict[UnityBuiltins.parseInt(ss[0])]=dict[UnityBuiltins.parseInt(ss[0])].Concat(new WorkPoint[1]{new WorkPoint(new Vector2(UnityBuiltins.parseFloat(ss[1]),UnityBuiltins.parseFloat(ss[2])),UnityBuiltins.parseInt(ss[3]))}).ToArray();
			}
		} catch (Exception) {
			return null;
		}
		}
		return dict;
	}

	/// <summary>
	/// Writes entries "level:x:y:angle" separated by commas, one per work point, in the layout
	/// WorkPointFromString expects.
	/// </summary>
	public string WorkPointToString(Dictionary<int,WorkPoint[]> dict) {
		var s=string.Empty;
		foreach (int level in dict.Keys) {
			var wp=dict[level];
			foreach (var w in wp) {
				s+=(s==string.Empty?level+":":","+level+":")+w.pos.x+":"+w.pos.y+":"+w.angle;
			}
		}
		return s;
	}

	/// <summary>
	/// Entries are "level:period:text|text". Only the first entry for a level is kept, and empty
	/// texts are dropped, so "1:5:a||b" gives level 1 a Cloud with period 5 and texts a and b. Any
	/// exception returns null.
	/// </summary>
	public Dictionary<int,Cloud> CloudFromString(string s) {
		var dict=new Dictionary<int,Cloud>();
		try {
			var sss=s.Split(',');
			foreach (var p in sss) {
				var ss=p.Split(':');
				if (!dict.ContainsKey(UnityBuiltins.parseInt(ss[0]))) {
					var sss0=new string[0];
					foreach (var pp in ss[2].Split('|')) if (pp!=string.Empty) sss0=sss0.Concat(new string[1]{pp}).ToArray();
					dict[UnityBuiltins.parseInt(ss[0])]=new Cloud(sss0,UnityBuiltins.parseInt(ss[1]));
				}
			}
		} catch (Exception) {
			return null;
		}
		return dict;
	}
	/// <summary>
	/// Texts are joined with '|', so a text that contains '|', ':' or ',' would not read back as
	/// written.
	/// </summary>
	public string CloudToString(Dictionary<int,Cloud> dict) {
		var s=string.Empty;
		foreach (int level in dict.Keys) {
			var c=dict[level];
			var cs=string.Empty; foreach (var t in c.Texts) cs+=(cs==string.Empty?string.Empty:"|")+t;
			s+=(s==string.Empty?level+":":","+level+":")+c.Period+":"+cs;
		}
		return s;
	}
	/// <summary>
	/// Each exchange is written as its level, the Take amounts and then the Give amounts, all
	/// joined by ':'. ExchangeResourcesFromString reads back only entries with exactly six of each.
	/// </summary>
	public string ExchangeResourcesToString(Dictionary<int,ExchangeResource[]> dict) {
		var s=string.Empty;
		foreach (int level in dict.Keys) {
			var er=dict[level];
			foreach (var e in er) {
				s+=(s==string.Empty?level+":":","+level+":")
				+string.Join(":",e.Take)+":"+string.Join(":",e.Give);
			}
		}
		return s;
	}
	/// <summary>
	/// Reads "level:t0:…:t5:g0:…:g5" entries, appending exchanges for the same level in order. Any
	/// other part count logs and returns null.
	/// </summary>
	public Dictionary<int,ExchangeResource[]> ExchangeResourcesFromString(string s) {
		var dict=new Dictionary<int,ExchangeResource[]>();
		try {
			foreach (var p in s.Split(',')) {
				var ss=p.Split(':');
				// Each entry must hold the level plus six taken and six given amounts, 13 parts in
				// all.
				if (ss.Length!=13) {
					Debug.Log("Неверное количество параметров предметов здания: "+ss.Length);
					return null;
				}
				if (!dict.ContainsKey(UnityBuiltins.parseInt(ss[0]))) dict[UnityBuiltins.parseInt(ss[0])]=new ExchangeResource[0];
				dict[UnityBuiltins.parseInt(ss[0])]=dict[UnityBuiltins.parseInt(ss[0])].Concat(new ExchangeResource[1]{new ExchangeResource(new int[6]{UnityBuiltins.parseInt(ss[1]),UnityBuiltins.parseInt(ss[2]),UnityBuiltins.parseInt(ss[3]),UnityBuiltins.parseInt(ss[4]),UnityBuiltins.parseInt(ss[5]),UnityBuiltins.parseInt(ss[6])},new int[6]{UnityBuiltins.parseInt(ss[7]),UnityBuiltins.parseInt(ss[8]),UnityBuiltins.parseInt(ss[9]),UnityBuiltins.parseInt(ss[10]),UnityBuiltins.parseInt(ss[11]),UnityBuiltins.parseInt(ss[12])})}).ToArray();
			}
		} catch (Exception) {
			return null;
		}
		return dict;
	}
	/// <summary>
	/// Writes entries "level:name", and a level with several secret items repeats its level number
	/// once per item.
	/// </summary>
	public string GiveSecretItemToString(Dictionary<int,GiveSecretItem[]> dict) {
		var s=string.Empty;
		foreach (int level in dict.Keys) {
			var items=dict[level];
			foreach (var item in items) {
				s+=(s==string.Empty?level.ToString()+":":","+level+":")+item.Name;
			}
		}
		return s;
	}
	
	/// <summary>
	/// Each entry must be exactly "level:name"; the items for one level are appended in order.
	/// </summary>
	public Dictionary<int,GiveSecretItem[]> GiveSecretItemFromString(string s) {
		var dict=new Dictionary<int,GiveSecretItem[]>();
		try {
			foreach (var p in s.Split(',')) {
				var ss=p.Split(':');
				if (ss.Length!=2) {
					Debug.Log("Неверное количество параметров предметов здания: "+ss.Length);
					return null;
				}
				if (!dict.ContainsKey(UnityBuiltins.parseInt(ss[0]))) dict[UnityBuiltins.parseInt(ss[0])]=new GiveSecretItem[0];
				dict[UnityBuiltins.parseInt(ss[0])]=dict[UnityBuiltins.parseInt(ss[0])].Concat(new GiveSecretItem[1]{new GiveSecretItem(ss[1])}).ToArray();
			}
		} catch (Exception) {
			return null;
		}
		return dict;
	}

	/// <summary>
	/// Maps each level to the text after its first ':'. The first entry for a level wins, and
	/// anything after a second ':' is dropped, for example "1:a:b" gives "a". Any exception returns
	/// null.
	/// </summary>
	public Dictionary<int,string> ItemNeedFromString(string s) {
		var dict=new Dictionary<int,string>();
		try {
			foreach (var p in s.Split(',')) {
				var ss=p.Split(':');
				if (dict.ContainsKey(UnityBuiltins.parseInt(ss[0]))) continue;
				dict[UnityBuiltins.parseInt(ss[0])]=ss[1];
			}
		} catch (Exception) {
			return null;
		}
		return dict;
	}

	/// <summary>
	/// Writes entries "level:value" separated by commas, so a value must contain no ',' or ':' to
	/// read back whole.
	/// </summary>
	public String ItemNeedToString(Dictionary<int,String> dict) {
		var s=string.Empty;
		foreach (int level in dict.Keys) {
			s+=(s==string.Empty?level.ToString()+":":","+level+":")+dict[level];
		}
		return s;
	}

	/// <summary>
	/// Entries are separated by '*' because each amount list uses commas, for example
	/// "0:1,0,0,0,0,2*3:0,0,5,0,0,0". Each list must have exactly six values or the method logs and
	/// returns null, and a later entry for the same level replaces the earlier one.
	/// </summary>
	public Dictionary<int,int[]> ResourcesFromString(string s) {
		var dict=new Dictionary<int,int[]>();
		try {
			foreach (var p in s.Split('*')) {
				var ss=p.Split(':');
				if (ss.Length!=2) {
					Debug.Log("Неверное количество параметров предметов здания: "+ss.Length);
					return null;
				}
				var res=ss[1].Split(',');
				if (res.Length!=6) {
					Debug.Log("Неверное количество параметров предметов здания: "+res.Length);
					return null;
				}
				if (!dict.ContainsKey(UnityBuiltins.parseInt(ss[0]))) dict[UnityBuiltins.parseInt(ss[0])]=new int[0];
				dict[UnityBuiltins.parseInt(ss[0])]=new int[6]{UnityBuiltins.parseInt(res[0]),UnityBuiltins.parseInt(res[1]),UnityBuiltins.parseInt(res[2]),UnityBuiltins.parseInt(res[3]),UnityBuiltins.parseInt(res[4]),UnityBuiltins.parseInt(res[5])};
			}
		} catch (Exception) {
			return null;
		}
		return dict;
	}

	/// <summary>
	/// An all-zero array would be written as "level:" with an empty list, which ResourcesFromString
	/// rejects; BuildingShortFromBuilding leaves such arrays out.
	/// </summary>
	public string ResourcesToString(Dictionary<int,int[]> dict) {
		var s=string.Empty;
		foreach (int level in dict.Keys) {
			s+=(s==string.Empty?level+":":"*"+level+":")+ToString(dict[level]);
		}
		return s;
	}
	
	/// <summary>
	/// Writes "level,delay" pairs separated by ';', for example "1,30;4,10".
	/// </summary>
	public string FireAgainToString(Vector2[] a) {
		var s=string.Empty;
		foreach (Vector2 v in a) {
			s+=(s==string.Empty?string.Empty:";")+v.x+","+v.y;
		}
		return s;
	}
	/// <summary>
	/// Empty pieces are skipped, and both numbers are parsed as integers, which suits the
	/// whole-number levels and delays FireAgainToString writes.
	/// </summary>
	public Vector2[] FireAgainFromString(string s) {
		var a=new Vector2[0];
		foreach (var ss0 in s.Split(';')) {
			if (ss0==string.Empty) continue;
			var ss=ss0.Split(',')[0];
			var ss1=ss0.Split(',')[1];
			a=a.Concat(new Vector2[1]{new Vector2(UnityBuiltins.parseInt(ss),UnityBuiltins.parseInt(ss1))}).ToArray();
		}
		return a;
	}

	/// <summary>
	/// The format is "re-fire pairs*fire points", for example "1,30*1:2:3:90". When both halves are
	/// empty the method returns an empty string instead of a bare "*".
	/// </summary>
	public string FireToString(FireParam fp) {
		var s=FireAgainToString(fp.fireagain);
		s+="*";
		var firepoints=fp.firePoints;
		if (firepoints!=null && firepoints.Count>0) s+=string.Format("{0}",WorkPointToString(firepoints));
		return s!="*"?s:string.Empty;
	}
	/// <summary>
	/// The input must contain '*', because the second half is read by index. An empty points half
	/// gives an empty dictionary through WorkPointFromString.
	/// </summary>
	public FireParam FireFromString(string s) {
		var s1=s.Split('*')[0];
		var s2=s.Split('*')[1];
		var param=new FireParam();
		param.fireagain=FireAgainFromString(s1);
		param.firePoints=WorkPointFromString(s2);
		return param;
	}
}
