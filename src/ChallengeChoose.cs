/*
 * Fills the challenge menu with each mode's status when it is entered, and starts a chosen mode by
 * writing its name and level into the shared Game state before asking the manager to load "Game".
 * The DontDrop label shows one less than the current level over the level count, so current level
 * 4 of 10 reads "3/10". The Flip label shows the player's best score.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChallengeChoose : GState
{
    const string DONT_DROP_PROGRESS_FORMAT = "{0}/{1}";

    [SerializeField] private TextMeshProUGUI m_DontDropText;
    [SerializeField] private GameObject m_DontDropCompleted;
    [SerializeField] private TextMeshProUGUI m_FlipText;

    [SerializeField] private Game m_GameState;

    public override void Enter(string stateName)
    {
        base.Enter(stateName);
        m_DontDropText.text = string.Format(DONT_DROP_PROGRESS_FORMAT, LevelController.Instance.GetLevelCurrent("DontDrop")-1, LevelController.Instance.GetLevelCount("DontDrop"));
        m_DontDropCompleted.SetActive(PlayerData.Instance.IsChallengeCompleted("DontDrop"));

        m_FlipText.text = PlayerData.Instance.bestScore.ToString();
    }


    public void OnButtonBack()
    {
        m_Manager.Load("Menu");
    }

    public void OnButtonDontDrop()
    {
        // A current level above the count means every DontDrop level has been passed. Play then
        // goes back to level 1, and this reset runs before the level is read for the game state
        // below.
        if (LevelController.Instance.GetLevelCurrent("DontDrop") > LevelController.Instance.GetLevelCount("DontDrop"))
        {
            PlayerData.Instance.ChooseLevel("DontDrop", 1);
        }

        m_GameState.gameName = "DontDrop";
        m_GameState.level = LevelController.Instance.GetLevelCurrent("DontDrop");
        m_Manager.Load("Game");
    }

    public void OnButtonFlip()
    {
        m_GameState.gameName = "Flip";
        m_GameState.level = LevelController.Instance.GetLevelCurrent("Flip");
        m_Manager.Load("Game");
    }
}
