/*
 * Serializable from/to pairs of UI atlases and of UI fonts.
 */
using System;
using UnityEngine;
using Prime31;

[System.Serializable]
public class AtlasClass{
	public UIAtlas from;
	public UIAtlas to;
}

[System.Serializable]
public class FontClass{
	public UIFont from;
	public UIFont to;
}
