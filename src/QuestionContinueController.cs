using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The quiz way to continue a run: a question with a button per choice and a countdown. A right
/// answer continues the run for free; a wrong one, or the countdown running out, ends it.
/// </summary>
public class QuestionContinueController : MonoBehaviour
{
	/// <summary>
	/// Added to each choice button made from go_ChoiceBtn; hands its click back with the choice ID.
	/// </summary>
	public class ChoiceButton : MonoBehaviour
	{
		public QuestionContinueController controller;
		public string choiceID;

		void OnClick()
		{
			controller.clickedChoice(choiceID);
		}
	}

	public GameObject go_QuestionPage;
	public UILabel uiLabel_Question;
	public UILabel uiLabel_CountDown;
	/// <summary>
	/// A choice button: a UILabel on its root shows the choice.
	/// </summary>
	public GameObject go_ChoiceBtn;
	public Transform tran_Choices;
	public float choiceDistance = 90.0f;

	private MultipleChoiceController.MultipleChoiceQA _qa;
	private List<GameObject> _choiceBtns = new List<GameObject>();

	void Awake()
	{
		MultipleChoiceController.OnCountDownUpdated += onCountDownUpdated;
		MultipleChoiceController.OnCountDownCompleted += onCountDownCompleted;
	}

	void OnDestroy()
	{
		MultipleChoiceController.OnCountDownUpdated -= onCountDownUpdated;
		MultipleChoiceController.OnCountDownCompleted -= onCountDownCompleted;
	}

	public void updateQuestion(MultipleChoiceController.MultipleChoiceQA qa)
	{
		closeQuestionPage();
		_qa = qa;
		uiLabel_Question.text = qa.question;

		// Buttons are made as needed and kept for later questions; the ones a question does not
		// use are hidden once the page is shown.
		for (int i = 0; i < qa.choices.Count; i++)
		{
			if (i == _choiceBtns.Count)
			{
				GameObject btn = (GameObject)Instantiate(go_ChoiceBtn);
				btn.transform.parent = tran_Choices;
				btn.transform.localPosition = new Vector3(0, -(i * choiceDistance), 0);
				btn.transform.localScale = Vector3.one;
				btn.AddComponent<ChoiceButton>().controller = this;
				_choiceBtns.Add(btn);
			}
			// Named by the choice ID, e.g. "choice_B", so a tap can name it.
			_choiceBtns[i].name = "choice_" + qa.choices[i].ID;
			_choiceBtns[i].GetComponent<ChoiceButton>().choiceID = qa.choices[i].ID;
			_choiceBtns[i].GetComponent<UILabel>().text = qa.choices[i].text;
		}

		go_QuestionPage.SetActiveRecursively(true);
		for (int i = qa.choices.Count; i < _choiceBtns.Count; i++)
		{
			_choiceBtns[i].SetActiveRecursively(false);
		}

		StartCoroutine(MultipleChoiceController.GetInstance().startCountDown(qa.ID));
	}

	/// <summary>
	/// Also called when nothing is open, each time the continue dialog is hidden.
	/// </summary>
	public void closeQuestionPage()
	{
		MultipleChoiceController.GetInstance().stopCountDown();
		// Ends this page's countdown at once, so a new one for the same question cannot revive it.
		StopAllCoroutines();
		go_QuestionPage.SetActiveRecursively(false);
	}

	private void clickedChoice(string choiceID)
	{
		closeQuestionPage();
		if (MultipleChoiceController.GetInstance().isAnswerCorrect(_qa.ID, choiceID))
		{
			GameController.GetInstance().continueGame();
		}
		else
		{
			GameController.GetInstance().toMissionReport();
		}
	}

	private void onCountDownUpdated(int timeLeft)
	{
		uiLabel_CountDown.text = timeLeft.ToString();
	}

	private void onCountDownCompleted(string questionID)
	{
		closeQuestionPage();
		GameController.GetInstance().toMissionReport();
	}
}
