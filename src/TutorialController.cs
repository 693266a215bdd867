/*
 * Runs the first-launch tutorial as a chain of TutorialItem steps. Start wires the shown and
 * hidden events of every item, then either begins at step 0 or, once the PlayerPrefs flag is set,
 * deactivates itself. A step goes Show, ItemShown, a Next call from the Next button or the item,
 * Hide, then ItemHidden, which calls ShowNextStep. The _isShowing and _isHiding flags make Next do
 * nothing while an animation runs, so a double tap cannot skip a step. After the last item the
 * flag is saved and the buttons and tabs are enabled again.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour
{
    #region Inspector Variables

    public Button JobButton;
    public Button HealthButton;
    public Button FoodButton;
    public GameObject TabContainer;
    public TutorialItem[] TutorialItems;
    public CanvasGroup LeaderboardButton;

    public Button NextButton;

    #endregion Inspector Variables

    #region Member Variables

    /// <summary>
    /// Static, so StepNo and IsRunning can be read without an instance; -1 means not running, and
    /// ShowNextStep pre-increments it, so the first step shown is index 0.
    /// </summary>
    private static int _stepNo = -1;

    private bool _isShowing;
    private bool _isHiding;

    #endregion Member Variables

    #region Properties

    public static TutorialController Instance
    {
        get
        {
            // GameObject.Find returns only active objects and searches on every access, so this
            // works only while the panel is active at that exact path.
            return GameObject.Find("Canvas/Container/ContentPanel/TutorialPanel").GetComponent<TutorialController>();
        }
    }

    public static int StepNo
    {
        get
        {
            return _stepNo;
        }
    }

    public static bool IsRunning
    {
        get
        {
            return _stepNo != -1;
        }
    }

    public static bool HasShownTutorial
    {
        get
        {
            // A missing key reads as 0, so a fresh install runs the tutorial; the key becomes 1
            // only when the last step finishes.
            return PlayerPrefs.GetInt("has_show_tutorial", 0) == 1;
        }
    }

    #endregion Properties

    #region Standard methods

    void Start()
    {
        NextButton = transform.FindChild("NextButton").GetComponent<Button>();

        foreach (TutorialItem item in TutorialItems)
        {
            // ItemShown clears the showing flag so Next is accepted; ItemHidden clears the hiding
            // flag and advances, which chains the steps.
            item.ItemShown += (object sender, System.EventArgs e) =>
            {
                _isShowing = false;
            };

            item.ItemHidden += (object sender, System.EventArgs e) =>
            {
                _isHiding = false;
                ShowNextStep();
            };
        }

        if (!HasShownTutorial)
        {
            // The leaderboard button stays transparent during the tutorial and fades in when it
            // ends.
            LeaderboardButton.alpha = 0;
            ShowNextStep();
        }
        else
        {
            LeaderboardButton.alpha = 100;
            gameObject.SetActive(false);
        }
    }

    #endregion Standard methods

    #region Private methods

    private void SetTabsState(bool enabled)
    {
        foreach (Button button in TabContainer.GetComponentsInChildren<Button>())
        {
            button.interactable = enabled;
        }
    }

    private void ShowNextStep()
    {
        // When _stepNo is already the last index, this test fails and the tutorial finishes
        // instead.
        if (_stepNo + 1 < TutorialItems.Length)
        {
            TutorialItem nextStep = TutorialItems[++_stepNo];

            // Before starting job step
            if (_stepNo <= 2)
            {
                // Steps 0 to 2 show the overlay image and Next button with all three action
                // buttons locked; later steps hide both and leave only the button the step needs,
                // or none at step 7.
                GetComponent<Image>().enabled = true;
                NextButton.gameObject.SetActive(true);
                JobButton.interactable =
                    HealthButton.interactable =
                    FoodButton.interactable =
                    false;
                SetTabsState(false);
            }
            // Job step
            else if (_stepNo == 3)
            {
                GetComponent<Image>().enabled = false;
                NextButton.gameObject.SetActive(false);
                HealthButton.interactable =
                    FoodButton.interactable =
                    false;
                JobButton.interactable = true;
                SetTabsState(false);
            }
            // Drink step
            else if (_stepNo == 4)
            {
                GetComponent<Image>().enabled = false;
                NextButton.gameObject.SetActive(false);
                JobButton.interactable =
                    FoodButton.interactable =
                    false;
                HealthButton.interactable = true;
                SetTabsState(false);
            }
            else if (_stepNo == 5)
            {
                GetComponent<Image>().enabled = false;
                NextButton.gameObject.SetActive(false);
                JobButton.interactable =
                    HealthButton.interactable =
                    false;
                FoodButton.interactable = true;
                SetTabsState(false);
            }
            else if (_stepNo == 6)
            {
                GetComponent<Image>().enabled = false;
                NextButton.gameObject.SetActive(false);
                HealthButton.interactable =
                    FoodButton.interactable =
                    false;
                JobButton.interactable = true;
                SetTabsState(false);
            }
            // Finance step
            else if (_stepNo == 7)
            {
                GetComponent<Image>().enabled = false;
                NextButton.gameObject.SetActive(false);
                HealthButton.interactable =
                    FoodButton.interactable =
                    false;
                JobButton.interactable = false;
                SetTabsState(false);
            }

            // Indexes above 7 match no branch and keep the previous step's button state. The flag
            // is set before Show because an item may raise ItemShown inside Show, and setting it
            // afterwards would leave it stuck true.
            _isShowing = true;
            nextStep.Show();
        }
        else
        {
            gameObject.SetActive(false);
            // Back to -1, so IsRunning reports false.
            _stepNo = -1;
            DOTween.To(() => LeaderboardButton.alpha, value => { LeaderboardButton.alpha = value; }, 1.0f, 0.5f);
            JobButton.interactable =
                FoodButton.interactable =
                HealthButton.interactable =
                true;
            SetTabsState(true);
            // Saving the flag is what makes HasShownTutorial true on later launches; Save writes
            // it to disk right away.
            PlayerPrefs.SetInt("has_show_tutorial", 1);
            PlayerPrefs.Save();
        }
    }

    public void NextTapped()
    {
        Next();
    }

    public void Next()
    {
        // Ignored while a show or hide is in progress; once the item finishes hiding, its
        // ItemHidden handler calls ShowNextStep.
        if (!_isShowing && !_isHiding)
        {
            _isHiding = true;
            TutorialItems[_stepNo].Hide();
        }
    }

    #endregion Private methods
}
