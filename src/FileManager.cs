/*
 * Turns tab-separated translation sheets into XML resource files, reads those XML files back into
 * key-to-text dictionaries, and wraps XmlSerializer for moving objects to and from strings and
 * disk. CreateAllTranslations scans the TSV folder and hands each matching file to
 * CreateTranslationFromRaw, which writes a strings root holding one element per string id plus an
 * allchars element. ParseTranslationFile later loads such a file through Unity Resources. The
 * file-based serialization helpers funnel through GetFromXMLText and XMLTextFromObject, and
 * BackupFile copies an .xml file beside itself.
 */
using System.IO;
using System;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using MIVEFEN.Localization;
using System.Collections.Generic;
using MIVEFEN.GoogleDriveAccess;

public class FileManager
{
	public FileManager ()
	{
	}

	/// <summary>
	/// Both folder paths end with a slash, so file names are appended directly.
	/// </summary>
	private static string TranslationTSVPath
	{
		get { return Application.dataPath + "/Res/Content/TSV/"; }
	}

	private static string TranslationXMLPath
	{
		get { return Application.dataPath + "/Res/Content/Resources/Translations/"; }
	}


	/// <summary>
	/// Maps each child element name under the first strings element to its tl attribute; when a
	/// name repeats, the first value is kept.
	/// </summary>
	public static Dictionary<string, string> ParseTranslationFile(string filePath)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();

		TextAsset textAsset = Resources.Load(filePath) as TextAsset;
		string fileContents = textAsset.text;
		// The asset is released once its text has been copied out, so only the string is held for
		// parsing.
		Resources.UnloadAsset(textAsset);

		XmlDocument xDoc = new XmlDocument();
		// With no resolver, external DTDs and entities are not fetched while parsing.
		xDoc.XmlResolver = null;
		xDoc.LoadXml(fileContents);

		foreach (XmlElement element in xDoc.GetElementsByTagName("strings")[0].ChildNodes)
		{
			// A literal backslash-n in the sheet text becomes a real newline, e.g. "a\nb" turns
			// into two lines.
			string text = element.GetAttribute("tl").Replace("\\n", "\n");
			
			if(!dict.ContainsKey(element.Name))
			{
				dict.Add(element.Name,text);
			}
		}
		return dict;
	}


	/// <summary>
	/// Only .txt files whose name contains "tl-" are converted, e.g. tl-en.txt becomes the asset
	/// path Assets/Res/Content/TSV/tl-en.txt and the output name en, saved as en.xml.
	/// </summary>
	public static void CreateAllTranslations(){

		DirectoryInfo rawPath = new DirectoryInfo(TranslationTSVPath);
		if(rawPath.Exists){

			FileInfo[] fileInfos = rawPath.GetFiles("*.txt");

			for (int i = 0; i < fileInfos.Length; i++) {

				FileInfo rawFile = fileInfos[i];
				if(rawFile.Name.Contains("tl-")){

					// Swapping the absolute data path for "Assets" gives the project-relative path
					// that Unity asset loading expects.
					string path = rawFile.Directory.FullName.Replace(Application.dataPath,"Assets");
					path += "/" + rawFile.Name;

					string name = rawFile.Name.Replace("tl-", string.Empty).Replace(rawFile.Extension, string.Empty);

					CreateTranslationFromRaw(path, name, false);
				}
			}
		}
		else{

		}
	}

	/// <summary>
	/// Element names come straight from string_id, so each id must be a valid XML name or
	/// CreateElement throws; repeated ids become separate elements. The refresh flag changes
	/// nothing here.
	/// </summary>
	public static void CreateTranslationFromRaw(string path, string name, bool refresh = false)
	{
		TSVData data = TSVData.GetDataFromTSVFile (path, 1);

		XmlDocument xDoc = new XmlDocument();
		// A new XmlDocument has no document element, so root is null and strings becomes the root.
		XmlElement root = xDoc.DocumentElement;

		XmlElement stringsTag = xDoc.CreateElement("strings");
		if (root != null)
		{
			root.AppendChild(stringsTag);
		}
		
		else
		{
			xDoc.AppendChild(stringsTag);
		}

		// These seed characters always lead the allchars list, whatever the sheet contains.
		List<char> distinctCharList = new List<char>{'o', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9'};
		
		for (int i = 0; i < data.Count; i++)
		{
			TSVData.Row dataRow = data[i];

			// Rows without an id are skipped, and their text is not added to the character list.
			if (string.IsNullOrEmpty(dataRow["string_id"]))
				continue;
			XmlElement stringObject = xDoc.CreateElement(dataRow["string_id"]);
			stringObject.SetAttribute("tl", dataRow["string"]);
			stringsTag.AppendChild(stringObject);

			AddDistinctChars(distinctCharList, dataRow["string"]);
		}

		StringBuilder sb = new StringBuilder();
		foreach (char c in distinctCharList)
		{
			sb.Append(c);
		}
		// allchars lists every distinct character in first-seen order, and ParseTranslationFile
		// reads it back like any other key.
		XmlElement allCharsObject = xDoc.CreateElement("allchars");

		allCharsObject.SetAttribute("tl", sb.ToString());
		stringsTag.AppendChild(allCharsObject);

		DirectoryInfo xPath = new DirectoryInfo(TranslationXMLPath);
		if(xPath.Exists == false){
			xPath.Create();
		}

		// An existing file with the same name is overwritten.
		string savePath = TranslationXMLPath + name + ".xml";
		xDoc.Save(savePath);
	
		if(refresh){
		}
	}

	/// <summary>
	/// Appends each character of line not yet present, keeping first-seen order; Contains scans the
	/// whole list for each character.
	/// </summary>
	private static void AddDistinctChars(List<char> distinctCharList, string line)
	{
		char lineChar;
		
		for (int i = 0; i < line.Length; i++)
		{
			lineChar = line[i];
		
			if (!distinctCharList.Contains(lineChar))
			{
				distinctCharList.Add(lineChar);
			}
		}
	}



	/// <summary>
	/// When extraTypes is non-null it is passed to the serializer so derived types listed there can
	/// be read; malformed XML makes Deserialize throw.
	/// </summary>
	public static T GetFromXMLText<T>(string text, Type[] extraTypes = null)
	{
		T returnedXmlClass;
		
		using (TextReader reader = new StringReader(text))
		{
			XmlSerializer serializer = null;
			if (extraTypes != null)
			{
				serializer = new XmlSerializer(typeof(T), extraTypes);
			}
			else
			{
				serializer = new XmlSerializer(typeof(T));
			}
			returnedXmlClass = (T)serializer.Deserialize(reader);
		}
		
		return returnedXmlClass;
	}

	public static T GetFromXMLFile<T>(TextAsset file, Type[] extraTypes = null)
	{
		return GetFromXMLText<T>(file.text, extraTypes);
	}

	public static T GetFromXMLFile<T>(string filePath, Type[] extraTypes = null)
	{
		
		using (StreamReader streamReader = File.OpenText(filePath))
		{
			return GetFromXMLText<T>(streamReader.ReadToEnd(), extraTypes);
		}
	}

	/// <summary>
	/// Output is indented with one tab per nesting level.
	/// </summary>
	public static string XMLTextFromObject<T>(T serializableObject, Type[] extraTypes = null)
	{
		string returnedText = null;
		
		using (StringWriter writer = new StringWriter())
		{
			XmlSerializer serializer = null;
			if (extraTypes != null)
			{
				serializer = new XmlSerializer(typeof(T), extraTypes);
			}
			else
			{
				serializer = new XmlSerializer(typeof(T));
			}
			
			XmlTextWriter xmlWriter = new XmlTextWriter(writer);
			xmlWriter.Formatting = System.Xml.Formatting.Indented;
			xmlWriter.Indentation = 1;
			xmlWriter.IndentChar = '\t';
			serializer.Serialize(xmlWriter, serializableObject);
			// Closing the XML writer flushes its buffered output into the StringWriter before the
			// text is read.
			xmlWriter.Close();
			returnedText = writer.ToString();
		}
		
		return returnedText;
	}

	/// <summary>
	/// Creates the folder and an empty file if they are missing, then the StreamWriter replaces the
	/// whole content.
	/// </summary>
	public static void XMLFileFromObject<T>(string path, T serializableObject, Type[] extraTypes = null)
	{
		DirectoryInfo dirInfo = new DirectoryInfo(Path.GetDirectoryName(path));
		
		if (dirInfo.Exists == false)
		{
			dirInfo.Create();
		}
		
		if (!File.Exists(path))
		{
			File.Create(path).Dispose();
		}
		
		using (StreamWriter writer = new StreamWriter(path))
		{
			writer.Write(XMLTextFromObject<T>(serializableObject, extraTypes));
		}
	}

	public static bool DoesFileExist(string path)
	{
		return File.Exists(path);
	}

	/// <summary>
	/// For example save/data.xml is copied to save/data_backup.xml, replacing any earlier backup;
	/// the last ".xml" in the path is the one renamed.
	/// </summary>
	public static void BackupFile(string path)
	{
		if(File.Exists(path))
		{
			int dotXmlIndex = path.LastIndexOf(".xml");
			string backupPath = path.Remove(dotXmlIndex, 4).Insert(dotXmlIndex, "_backup.xml");
			File.Copy(path, backupPath, true);
		}
	}

	public static string GetTag()
	{
		return "[FileManager] ";
	}
}
