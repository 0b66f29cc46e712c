using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ConfigsExporter
{
	/// <summary>
	/// Writes one "&lt;building&gt;_header" line per XML under StreamingAssets/Configs, then one
	/// line per level, then a blank line.
	/// </summary>
	public virtual void CreateTxt()
	{
		Debug.Log((object) "Начинаем читать конфиги в файл!");
		string text = RuntimeServices.op_Addition(Application.streamingAssetsPath, "/configs.txt");
		string text2 = RuntimeServices.op_Addition(Application.streamingAssetsPath, "/Configs/");
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		List<string> list = new List<string>();
		string text3 = null;
		string[] array = Directory.GetFiles(text2, "*.xml", SearchOption.AllDirectories);
		int i = 0;
		string[] array2 = array;
		for (int length = array2.Length; i < length; i++)
		{
			try
			{
				xmlDocument.Load(array2[i]);
			}
			catch (XmlException exc)
			{
				Debug.LogWarning((object) exc);
				// One malformed XML ends the whole export before configs.txt is opened, so no file
				// is written.
				return;
			}
			XmlNode xmlNode = ((XmlNode)xmlDocument).SelectSingleNode("config");
			XmlNode xmlNode2 = xmlNode.SelectSingleNode("building");
			string text4 = ((XmlNamedNodeMap)xmlNode2.Attributes).GetNamedItem("name").Value;
			list.Add(RuntimeServices.op_Addition(text4, "_header = "));
			XmlNodeList xmlNodeList = xmlNode.SelectSingleNode("levels").SelectNodes("level");
			// num is the zero-based position of the level, so the third <level> becomes
			// "<name>_level2".
			int num = 0;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(xmlNodeList);
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				if (!(obj is XmlNode))
				{
					obj = RuntimeServices.Coerce(obj, typeof(XmlNode));
				}
				XmlNode xmlNode3 = ((XmlNode)obj);
				string text5 = string.Empty;
				string value = ((XmlNamedNodeMap)xmlNode3.Attributes).GetNamedItem("accessible").Value;
				// The comparison is exact, so "true" counts as inaccessible.
				if (value == "True")
				{
					text5 = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(text4, "_level"), num), " = {REQUIRE}: ");
					if (((XmlNamedNodeMap)xmlNode3.Attributes).GetNamedItem("cost") != null)
					{
						text5 = RuntimeServices.op_Addition(text5, "%cost");
					}
					text3 = text4;
					bool workerHouse = text3 == "bigworkerhouse" || text3 == "WorkerHouse";
					if (workerHouse || text3 == "Farm" || text3 == "Mine")
					{
						// Level 0 of worker houses, farms and mines never lists workers or
						// production.
						if (workerHouse && num > 0)
						{
							text5 = RuntimeServices.op_Addition(text5, " %workers");
						}
						if (num > 0)
						{
							text5 = RuntimeServices.op_Addition(text5, " #n{PROVIDES} %gen");
						}
					}
					else if (((XmlNamedNodeMap)xmlNode3.Attributes).GetNamedItem("give") != null)
					{
						int[] array3 = XmlController.FromString(((XmlNamedNodeMap)xmlNode3.Attributes).GetNamedItem("give").Value);
						UnityRuntimeServices.Update(enumerator, (object)xmlNode3);
						int j = 0;
						int[] array4 = array3;
						for (int length2 = array4.Length; j < length2; j++)
						{
							// %give is added once at most, and only if some value is nonzero.
							if (array4[j] != 0)
							{
								text5 = RuntimeServices.op_Addition(text5, " %give");
								break;
							}
						}
					}
					if (((XmlNamedNodeMap)xmlNode3.Attributes).GetNamedItem("itemNeed") != null)
					{
						text5 = RuntimeServices.op_Addition(text5, " %itemNeed");
					}
					if (((XmlNamedNodeMap)xmlNode3.Attributes).GetNamedItem("item") != null)
					{
						text5 = RuntimeServices.op_Addition(text5, " #n%item");
					}
				}
				else
				{
					text5 = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(text4, "_level"), num), " = ");
					text3 = text4;
					bool workerHouse = text3 == "bigworkerhouse" || text3 == "WorkerHouse";
					if (workerHouse || text3 == "Farm" || text3 == "Mine")
					{
						if (workerHouse && num == 3)
						{
							text5 = RuntimeServices.op_Addition(text5, " %workers");
						}
						// An inaccessible level gets these tokens only at index 3.
						if (num == 3)
						{
							text5 = RuntimeServices.op_Addition(text5, " #n{PROVIDES} %gen");
						}
					}
				}
				num++;
				list.Add(text5);
			}
			list.Add(string.Empty);
		}
		StreamWriter streamWriter = new StreamWriter(text);
		for (int k = 0; k < list.Count; k++)
		{
			((TextWriter)streamWriter).WriteLine(list[k]);
		}
		((TextWriter)streamWriter).Dispose();
		Debug.Log((object) RuntimeServices.op_Addition("Готово! Создан файл ", text));
	}
}
