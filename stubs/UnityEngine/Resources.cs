// Stand-in for the Unity engine: Resources and TextAsset. Resources.Load answers what the host registered under
// the path (Host.RegisterResource: prefabs and other assets) or a data file under Resources/ beside the program
// (src/Resources is copied there by the build), returned as a TextAsset; a .asset file is a ScriptableObject
// written as XML whose root element names its class, returned as that class (read with XmlSerializer).
// FindObjectsOfTypeAll finds the scene's objects of a type, inactive ones too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] data = new byte[0];

		public TextAsset()
		{
		}

		public TextAsset(string text)
		{
			data = Encoding.UTF8.GetBytes(text ?? "");
		}

		internal static TextAsset FromFile(string file)
		{
			TextAsset asset = new TextAsset();
			asset.data = File.ReadAllBytes(file);
			asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(data);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public override string ToString()
		{
			return text;
		}
	}

	public class ScriptableObject : Object
	{
	}

	public static class Resources
	{
		// The folder data files are read from: Resources/ beside the program.
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = Host.FindResource(path);
			if (asset == null) asset = LoadFile(path);
			return asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		static Object LoadFile(string path)
		{
			string full = Path.Combine(folder, path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(full)) continue;
				return Path.GetExtension(file) == ".asset" ? LoadScriptableObject(file) : TextAsset.FromFile(file);
			}
			return null;
		}

		static Object LoadScriptableObject(string file)
		{
			using (XmlReader reader = XmlReader.Create(file))
			{
				reader.MoveToContent();
				Type type = null;
				foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type t = assembly.GetType(reader.LocalName);
					if (t != null && typeof(ScriptableObject).IsAssignableFrom(t)) type = t;
				}
				if (type == null)
				{
					Debug.LogError("The asset " + file + " names no ScriptableObject class (" + reader.LocalName + ").");
					return null;
				}
				ScriptableObject asset = (ScriptableObject)new XmlSerializer(type).Deserialize(reader);
				asset.name = Path.GetFileNameWithoutExtension(file);
				return asset;
			}
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return new List<Object>(Host.LiveObjectsOfType(type, true)).ToArray();
		}
	}
}
