/*
 * Reads every XML building config under StreamingAssets/Configs, including subfolders, and writes
 * a text template to StreamingAssets/configs.txt. Each file gives one header line and then one
 * line per <level> node, built from placeholder tokens chosen by the level's attributes and the
 * building name, followed by a blank line. One XmlDocument is reused for all files, and the lines
 * are collected in memory and written only at the end. If any file fails to parse, the method
 * returns early and no output file is written.
 */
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
	public virtual void CreateTxt()
	{
		Debug.Log("Начинаем читать конфиги в файл!");
		string outputPath = Application.streamingAssetsPath + "/configs.txt";
		string configsFolder = Application.streamingAssetsPath + "/Configs/";
		XmlDocument xmlDocument = new XmlDocument();
		// With a null resolver, external DTDs and entities in the config files are not fetched
		// while loading.
		xmlDocument.XmlResolver = null;
		List<string> lines = new List<string>();
		string[] files = Directory.GetFiles(configsFolder, "*.xml", SearchOption.AllDirectories);
		int i = 0;
		for (int length = files.Length; i < length; i++)
		{
			try
			{
				xmlDocument.Load(files[i]);
			}
			catch (XmlException exc)
			{
				Debug.LogWarning(exc);
				// This return ends the whole export, so lines gathered from files already read are
				// discarded.
				return;
			}
			// The config root, its building child and the name attribute must exist. Only
			// XmlException is caught, so a missing node throws out of the method uncaught.
			XmlNode config = xmlDocument.SelectSingleNode("config");
			XmlNode building = config.SelectSingleNode("building");
			string buildingName = building.Attributes.GetNamedItem("name").Value;
			lines.Add(buildingName + "_header = ");
			XmlNodeList xmlNodeList = config.SelectSingleNode("levels").SelectNodes("level");
			// levelIndex is the zero-based position of the level, so the third <level> becomes
			// "<name>_level2".
			int levelIndex = 0;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(xmlNodeList);
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is XmlNode))
				{
					current = RuntimeServices.Coerce(current, typeof(XmlNode));
				}
				XmlNode level = ((XmlNode)current);
				string line = string.Empty;
				string accessible = level.Attributes.GetNamedItem("accessible").Value;
				// This is an exact, case-sensitive match, so values such as "true" fall through to
				// the inaccessible branch.
				if (accessible == "True")
				{
					// Example: for Farm, level 1, with a cost attribute, the line becomes
					// "Farm_level1 = {REQUIRE}: %cost #n{PROVIDES} %gen".
					line = buildingName + "_level" + levelIndex + " = {REQUIRE}: ";
					if (level.Attributes.GetNamedItem("cost") != null)
					{
						line = line + "%cost";
					}
					// Worker houses get %workers and %gen, while Farm and Mine get only %gen. In
					// both cases level 0 gets neither token.
					bool workerHouse = buildingName == "bigworkerhouse" || buildingName == "WorkerHouse";
					if (workerHouse || buildingName == "Farm" || buildingName == "Mine")
					{
						if (workerHouse && levelIndex > 0)
						{
							line = line + " %workers";
						}
						if (levelIndex > 0)
						{
							line = line + " #n{PROVIDES} %gen";
						}
					}
					else if (level.Attributes.GetNamedItem("give") != null)
					{
						int[] give = XmlController.FromString(level.Attributes.GetNamedItem("give").Value);
						UnityRuntimeServices.Update(enumerator, level);
						int j = 0;
						// %give is appended at most once. The break stops the scan at the first
						// non-zero entry, and an all-zero array adds nothing.
						for (int length2 = give.Length; j < length2; j++)
						{
							if (give[j] != 0)
							{
								line = line + " %give";
								break;
							}
						}
					}
					// itemNeed and item are checked for every accessible level, whatever the
					// building.
					if (level.Attributes.GetNamedItem("itemNeed") != null)
					{
						line = line + " %itemNeed";
					}
					if (level.Attributes.GetNamedItem("item") != null)
					{
						line = line + " #n%item";
					}
				}
				else
				{
					// Inaccessible levels carry no {REQUIRE} section. For the four special
					// buildings only index 3 gets tokens, which gives a double space, as in
					// "Mine_level3 =  #n{PROVIDES} %gen".
					line = buildingName + "_level" + levelIndex + " = ";
					bool workerHouse = buildingName == "bigworkerhouse" || buildingName == "WorkerHouse";
					if (workerHouse || buildingName == "Farm" || buildingName == "Mine")
					{
						if (workerHouse && levelIndex == 3)
						{
							line = line + " %workers";
						}
						if (levelIndex == 3)
						{
							line = line + " #n{PROVIDES} %gen";
						}
					}
				}
				// The index advances for every level, accessible or not, so numbering follows
				// document order.
				levelIndex++;
				lines.Add(line);
			}
			lines.Add(string.Empty);
		}
		// This constructor overwrites any existing configs.txt. Dispose flushes the buffered lines
		// to disk.
		StreamWriter streamWriter = new StreamWriter(outputPath);
		for (int k = 0; k < lines.Count; k++)
		{
			streamWriter.WriteLine(lines[k]);
		}
		streamWriter.Dispose();
		Debug.Log("Готово! Создан файл " + outputPath);
	}
}
