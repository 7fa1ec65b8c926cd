using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The map shown between two themes: a marker goes from the last theme's stage to the new one
/// while the distance to the next theme and the coins of the last stage are written out, then the
/// map is put away.
/// </summary>
public class ChangeThemeViewController : MonoBehaviour
{
	///marker on the map and one stage point per theme (both optional)
	public Transform marker;
	public List<Transform> stagePoints = new List<Transform>();
	///seconds the map shows for
	public float showTime = 4f;

	private int _themeIndex;
	private float _timeLeft;

	public void updateMap(int themeIndex)
	{
		_themeIndex = themeIndex;
		_timeLeft = showTime;
		if(marker && stagePoints.Count > 0)
			marker.position = stagePoints[(themeIndex + stagePoints.Count - 1) % stagePoints.Count].position;

		GameController.GetInstance().isShowingMap = true;
		GameController.GetInstance().setMapUILabel();
	}

	void Update()
	{
		GameController game = GameController.GetInstance();
		// the map waits while the game is paused
		if(_timeLeft <= 0f || game.currentGameState == GameController.gameState.pauseMenu)
			return;

		if(marker && stagePoints.Count > 0)
			marker.position = Vector3.Lerp(marker.position, stagePoints[_themeIndex % stagePoints.Count].position, Time.deltaTime * 2f);

		_timeLeft -= Time.deltaTime;
		if(_timeLeft <= 0f)
		{
			game.isShowingMap = false;
			game.disableMapAnimation();
		}
	}

	///stops the map and leaves the marker on the current stage
	public void resetMap()
	{
		_timeLeft = 0f;
		if(marker && stagePoints.Count > 0)
			marker.position = stagePoints[_themeIndex % stagePoints.Count].position;
	}
}
