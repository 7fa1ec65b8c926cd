using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lazy singleton holding the quiz questions; the countdown coroutine must be started by a
/// MonoBehaviour caller.
/// </summary>
public class MultipleChoiceController
{
    public class MultipleChoiceQA
    {
        public string ID;
        public string question;
        public List<Choice> choices;
        public string answerID;
        public int timeOut;
    }

    public class Choice
    {
        public string ID;
        public string text;
    }

    //====================== static field and get function ======================
    private static MultipleChoiceController _Instance;
    public static MultipleChoiceController GetInstance()
    {
        if (_Instance == null)
        {
            _Instance = new MultipleChoiceController();
        }

        return _Instance;
    }

    //====================== public field ======================
    public List<MultipleChoiceQA> multipleChoiceQAs
    {
        get;
        set;
    }

    /// <summary>
    /// on count down update
    /// </summary>
    public static event System.Action<int> OnCountDownUpdated;

    /// <summary>
    /// when count down complete, called
    /// </summary>
    public static event System.Action<string> OnCountDownCompleted;

    //====================== constructor ======================
    private MultipleChoiceController()
    {
        // The resource name must match the asset exactly; a missing asset makes the as-cast null
        // and .text throws.
        string qaText = (Resources.Load("mutlipleChoices") as TextAsset).text;
        multipleChoiceQAs = ESXMLSerializer.Deserialize2<List<MultipleChoiceQA>>(qaText);
    }

    /// <summary>
    /// get random qa
    /// </summary>
    /// <returns></returns>
    public MultipleChoiceQA getRandomQA()
    {
        // The int Random.Range excludes the maximum, so the index stays in range; an empty list
        // throws.
        return multipleChoiceQAs[Random.Range(0, multipleChoiceQAs.Count)];
    }

    /// <summary>
    /// check if user's answer is correct
    /// </summary>
    /// <param name="questionID"></param>
    /// <param name="answerID"></param>
    /// <returns></returns>
    public bool isAnswerCorrect(string questionID, string answerID)
    {
        foreach (MultipleChoiceQA qa in this.multipleChoiceQAs)
        {
            if (qa.ID == questionID)
            {
                // The first question with a matching ID decides; later duplicates are ignored.
                return qa.answerID == answerID;
            }
        }

        Debug.LogWarning("No question with ID: " + questionID);
        return false;
    }

    /// <summary>
    /// start coutdown, to tell user how much time is left to answer
    /// </summary>
    /// <param name="questionID"></param>
    /// <returns></returns>
    public IEnumerator startCountDown(string questionID)
    {
        // Storing the ID lets stopCountDown, or a countdown started for another question, end this
        // loop on its next frame.
        _countDownQuestionID = questionID;
        foreach (MultipleChoiceQA qa in this.multipleChoiceQAs)
        {
            if (qa.ID == questionID)
            {
                //  dispatch tick
                float finishTime = Time.time + qa.timeOut;
                while (Time.time <= finishTime && _countDownQuestionID == questionID)
                {
                    // Rounded seconds left, e.g. 4.6 s remaining dispatches 5; ticks fire every
                    // frame, so the same value repeats.
                    dispatchCountDown((int)Mathf.Round(finishTime - Time.time));
                    yield return null;
                }

                // Completed fires only on timeout, never when the countdown was stopped early.
                if (Time.time > finishTime)
                {
                    if (OnCountDownCompleted != null)
                    {
                        OnCountDownCompleted(questionID);
                    }
                }
            }
        }
        yield break;
    }

    private void dispatchCountDown(int timeLeft)
    {
        if (OnCountDownUpdated != null)
        {
            OnCountDownUpdated(timeLeft);
        }
    }

    /// <summary>
    /// when user clicked correct 
    /// </summary>
    public void stopCountDown()
    {
        // Takes effect on the coroutine's next frame.
        _countDownQuestionID = string.Empty;
    }

    /// <summary>
    /// need to set this id to empty string to stop the coutndown
    /// </summary>
    private string _countDownQuestionID;

}
