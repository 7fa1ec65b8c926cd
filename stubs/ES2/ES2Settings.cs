// Stand-in for Easy Save 2's ES2Settings: where saves go. A relative save path is taken inside
// saveFolder (the app's persistent data folder when it is null).
using UnityEngine;

public class ES2Settings
{
	public string saveFolder;

	public ES2Settings (string saveFolder)
	{
		this.saveFolder = saveFolder;
	}
}
