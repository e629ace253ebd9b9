/*
 * Fills two TextMeshPro labels with translated strings looked up by key, once, when the component
 * awakes.
 */
using WelleVo.Lorlabex.CoreUI.Scripts;
using UnityEngine.UI;
using TMPro;
using UnityEngine;

public class GamePlayUiTranslations : MonoBehaviour
{
    public TextMeshProUGUI MovesText;
    public TextMeshProUGUI GoalText;

    public LevelManager CurrentLevelManager;

    // Use this for initialization
    void Awake()
    {
        // Both labels must be assigned before Awake runs, or these assignments throw.
        MovesText.text = TranslationHelper.Instance.GetTextValue("strMoves");
        GoalText.text = TranslationHelper.Instance.GetTextValue("strGoal");
     
    }
}
