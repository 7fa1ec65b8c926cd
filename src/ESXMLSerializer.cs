using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Saves objects as XML through Easy Save, at LocalSaveConfig's path for their name, and reads
/// them back. Deserialize2 reads XML text that is already at hand.
/// </summary>
public static class ESXMLSerializer
{
	public static void Serialize<T>(string name, T obj)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		StringWriter writer = new StringWriter();
		serializer.Serialize(writer, obj);
		ES2.Save<string>(writer.ToString(), LocalSaveConfig.GetSavePath(name), LocalSaveConfig.ES2Config);
	}

	public static T Deserialize<T>(string name)
	{
		string xmlText = ES2.Load<string>(LocalSaveConfig.GetSavePath(name), LocalSaveConfig.ES2Config);
		return Deserialize2<T>(xmlText);
	}

	public static T Deserialize2<T>(string xmlText)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		return (T)serializer.Deserialize(new StringReader(xmlText));
	}
}
