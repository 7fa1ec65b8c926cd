using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The Facebook friends ranking: a row per score, in the order FBLeaderboardController gives
/// (highest first), the player's own row in its own colour, pictures filled in as they arrive.
/// </summary>
public class FacebookRankingController : MonoBehaviour
{
	/// <summary>
	/// A row: children "name" and "score" with a UILabel, "thumbnail" with a Renderer.
	/// </summary>
	public GameObject go_RankRow;
	public Transform tran_Rows;
	public float rowDistance = 110.0f;
	public Color color_CurrentPlayer = new Color(1f, 0.92f, 0.016f, 1f);
	public Color color_Others = Color.white;

	private List<GameObject> _rows = new List<GameObject>();
	private Dictionary<string, Renderer> _thumbnails = new Dictionary<string, Renderer>();

	void Awake()
	{
		FBLeaderboardController.OnScoresGet += onScoresGet;
		FBLeaderboardController.OnThumbnailGet += onThumbnailGet;
	}

	void OnDestroy()
	{
		FBLeaderboardController.OnScoresGet -= onScoresGet;
		FBLeaderboardController.OnThumbnailGet -= onThumbnailGet;
	}

	public void Init()
	{
		FBLeaderboardController.GetInstance().getScores();
	}

	public void resetFBFDScore()
	{
		for (int i = 0; i < _rows.Count; i++)
		{
			Destroy(_rows[i]);
		}
		_rows.Clear();
		_thumbnails.Clear();
	}

	private void onScoresGet(List<FBLeaderboardController.ScoreInfo> scoreInfos)
	{
		// A new answer replaces the rows shown.
		resetFBFDScore();
		for (int i = 0; i < scoreInfos.Count; i++)
		{
			GameObject row = (GameObject)Instantiate(go_RankRow);
			// Named by the rank, e.g. "rank_1" for the highest score.
			row.name = "rank_" + (i + 1);
			row.transform.parent = tran_Rows;
			row.transform.localPosition = new Vector3(0, -(i * rowDistance), 0);
			row.transform.localScale = Vector3.one;

			Color color = FBLeaderboardController.GetInstance().isCurrentPlayer(scoreInfos[i].fbID) ? color_CurrentPlayer : color_Others;
			UILabel nameLabel = row.transform.FindChild("name").GetComponent<UILabel>();
			nameLabel.text = scoreInfos[i].name;
			nameLabel.color = color;
			UILabel scoreLabel = row.transform.FindChild("score").GetComponent<UILabel>();
			scoreLabel.text = scoreInfos[i].score;
			scoreLabel.color = color;

			_thumbnails[scoreInfos[i].fbID] = row.transform.FindChild("thumbnail").renderer;
			_rows.Add(row);
		}
	}

	private void onThumbnailGet(string fbID, Texture thumbnail)
	{
		// A picture may come after the rows were cleared.
		Renderer thumbnailRenderer;
		if (_thumbnails.TryGetValue(fbID, out thumbnailRenderer))
		{
			thumbnailRenderer.material.mainTexture = thumbnail;
		}
	}
}
