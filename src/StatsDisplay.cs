/*
 * Statistics screen that re-reveals the player's records each time it is enabled. It clears the
 * labels and removes old typewriter effects, fills coins and multiplier at once, then starts six
 * coroutines. Each coroutine hides its label, sets the text, waits its delay, then shows the label
 * with a new typewriter effect. Disabling stops any reveal still waiting.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// stats display.
/// </summary>
public class StatsDisplay : MonoBehaviour 
{
    //================== serialize field ==================
    #region 
    public UILabel availableCoins;
    public UILabel totalCoins;
    public UILabel mostCoins;
    public UILabel highestScore;
    public UILabel longestRun;
    public UILabel totalGames;
    public UILabel totalDistance;
    public UILabel highestMultiplier;
    /// <summary>
    /// Typing speed in characters per second given to each new TypewriterEffect.
    /// </summary>
    public int showWordSpeed = 30;
    #endregion


    //================== life cycle ==================
    private void OnEnable()
    {
        // Reset has to come first so effects from the previous showing are removed before new ones
        // are added.
        resetAllStats();
        init();
    }

    //stop all coroutine
    private void OnDisable()
    {
        // Stops reveals still waiting, which can leave labels hidden; the next OnEnable resets and
        // restarts them all.
        StopAllCoroutines();
    }

    //================== custom functions ==================
    private void init()
    {
        availableCoins.text = PlayerData.availableCoins.ToString("D6");
        highestMultiplier.text = "x" + PlayerData.highestMultiplier.ToString();
        // Coroutines are started by method name, so renaming a show method makes it fail. The
        // delays run from 1 to 3.5 seconds in half-second steps, revealing the labels one after
        // another.
        StartCoroutine("showHighestScore", 1f);
        StartCoroutine("showLongestRun", 1.5f);
        StartCoroutine("showMostCoins", 2f);
        StartCoroutine("showTotalGames", 2.5f);
        StartCoroutine("showTotalDistance", 3f);
        StartCoroutine("showTotalCoins",3.5f);
    }

    private IEnumerator showHighestScore(float time)
    {
        this.highestScore.enabled = false;
        // The score is zero-padded to eight digits, so 1234 shows as 00001234.
        this.highestScore.text = PlayerData.highestScore.ToString("D8");
        yield return new WaitForSeconds(time);
        this.highestScore.enabled = true;
        // A new TypewriterEffect is added on each reveal; resetAllStats removes it before the next
        // one.
        this.highestScore.gameObject.AddComponent<TypewriterEffect>().charsPerSecond = this.showWordSpeed;
    }

    private IEnumerator showLongestRun(float time)
    {
        this.longestRun.enabled = false;
        this.longestRun.text = PlayerData.longestRun.ToString() + "m";
        yield return new WaitForSeconds(time);
        this.longestRun.enabled = true;
        this.longestRun.gameObject.AddComponent<TypewriterEffect>().charsPerSecond = this.showWordSpeed;
    }

    private IEnumerator showMostCoins(float time)
    {
        this.mostCoins.enabled = false;
        this.mostCoins.text = PlayerData.mostCoins.ToString();
        yield return new WaitForSeconds(time);
        this.mostCoins.enabled = true;
        this.mostCoins.gameObject.AddComponent<TypewriterEffect>().charsPerSecond = this.showWordSpeed;
    }

    private IEnumerator showTotalGames(float time)
    {
        this.totalGames.enabled = false;
        this.totalGames.text = PlayerData.totalGames.ToString();
        yield return new WaitForSeconds(time);
        this.totalGames.enabled = true;
        this.totalGames.gameObject.AddComponent<TypewriterEffect>().charsPerSecond = this.showWordSpeed;
    }

    private IEnumerator showTotalDistance(float time)
    {
        this.totalDistance.enabled = false;
        this.totalDistance.text = PlayerData.totalDistance.ToString() + "m";
        yield return new WaitForSeconds(time);
        this.totalDistance.enabled = true;
        this.totalDistance.gameObject.AddComponent<TypewriterEffect>().charsPerSecond = this.showWordSpeed;
    }

    private IEnumerator showTotalCoins(float time)
    {
        this.totalCoins.enabled = false;
        this.totalCoins.text = PlayerData.totalCoins.ToString();
        yield return new WaitForSeconds(time);
        this.totalCoins.enabled = true;
        this.totalCoins.gameObject.AddComponent<TypewriterEffect>().charsPerSecond = this.showWordSpeed;
    }

    // ===================== helper =====================
    //stop and reset all typewriter effect
    private void resetAllStats()
    {
        // Destroy removes the component at the end of the frame. New effects are added only after
        // at least a second, so old and new effects do not stack.
        if (this.highestScore.GetComponent<TypewriterEffect>() != null)
        {
            Destroy(this.highestScore.GetComponent<TypewriterEffect>());
        }

        if (this.longestRun.GetComponent<TypewriterEffect>() != null)
        {
            Destroy(this.longestRun.GetComponent<TypewriterEffect>());
        }

        if (this.mostCoins.GetComponent<TypewriterEffect>() != null)
        {
            Destroy(this.mostCoins.GetComponent<TypewriterEffect>());
        }

        if (this.totalGames.GetComponent<TypewriterEffect>() != null)
        {
            Destroy(this.totalGames.GetComponent<TypewriterEffect>());
        }

        if (this.totalDistance.GetComponent<TypewriterEffect>() != null)
        {
            Destroy(this.totalDistance.GetComponent<TypewriterEffect>());
        }

        if (this.totalCoins.GetComponent<TypewriterEffect>() != null)
        {
            Destroy(this.totalCoins.GetComponent<TypewriterEffect>());
        }

        // Clearing the texts keeps stale values from showing before each reveal. availableCoins
        // and highestMultiplier are overwritten directly in init.
        this.highestScore.text = string.Empty;
        this.longestRun.text = string.Empty;
        this.mostCoins.text = string.Empty;
        this.totalGames.text = string.Empty;
        this.totalDistance.text = string.Empty;
        this.totalCoins.text = string.Empty;
    }


}
