using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Start-screen controller. Every UI object is looked up by name in Init, so renaming one of those
/// scene objects makes startup throw a null reference.
/// </summary>
public class GameStartManager : MonoBehaviour
{
    private GameObject mOptionsObj;
    private Slider mBGMVolumeSlider;
    private Slider mSoundEffectsSlider;
    private Button mSoundEffectsSwitch;
    private Animator mOptionAnimator;


    void Start()
    {
        this.Init();
    }

    /// <summary>
    /// Initial Lobby Data
    /// </summary>
    private void Init()
    {
        this.mOptionsObj = GameObject.Find("OptionsManager");
        this.mBGMVolumeSlider = GameObject.Find("BGMVolume").GetComponent<Slider>();
        this.mSoundEffectsSlider = GameObject.Find("SoundEffects").GetComponent<Slider>();
        this.mSoundEffectsSwitch = GameObject.Find("SoundEffectsSwitch").GetComponent<Button>();
        // Draws the best score centred, starting at image index 1 among the HistoryScore children.
        PlayerDate.PlayerDataSava.ScoreNumbersChanges(PlayerDate.PlayerDataSava.HistoryScore, GameObject.Find("HistoryScore").GetComponentsInChildren<Image>(), 1,true);

        EventTriggerListener.Get(GameObject.Find("GameStart")).onClick = this.GameStart;
        EventTriggerListener.Get(GameObject.Find("Options")).onClick = this.OptionSetActive;
        EventTriggerListener.Get(GameObject.Find("Quit")).onClick = this.QuitGame;
        EventTriggerListener.Get(GameObject.Find("Close")).onClick = this.OptionSetActive;
        // Music volume is written to storage on every change of the slider (drag, click on the
        // track or key) and from the first-launch default below.
        this.mBGMVolumeSlider.onValueChanged.AddListener(delegate { this.BGMVolume(this.mBGMVolumeSlider.gameObject); });

        this.mSoundEffectsSwitch.onClick.AddListener(SoundEffectsSwitch);
        // On first launch there is no "BGM" key, so 1 is stored and shown. The setter returns its
        // argument, so one expression both saves and assigns.
        this.mBGMVolumeSlider.value = PlayerDate.PlayerDataSava.HasKey("BGM") == false ? PlayerDate.PlayerDataSava.SetBGMVolumeValue(1) : PlayerDate.PlayerDataSava.BGMVolume;
        this.mSoundEffectsSlider.value = PlayerDate.PlayerDataSava.HasKey("SoundEffects") == false ? PlayerDate.PlayerDataSava.SetSoundEffectsValue(1) : PlayerDate.PlayerDataSava.SoundEffects;

        // Relies on mOptionsObj having been found at the top of Init.
        this.mOptionAnimator = this.mOptionsObj.GetComponent<Animator>();
        GameResources.GetInstance();
    }

    /// <summary>
    /// Option Open and Close
    /// </summary>
    /// <param name="go"></param>
    private void OptionSetActive(GameObject go)
    {
        // Flipping the current value lets the Options and Close buttons share this one handler.
        this.mOptionAnimator.SetBool("open", !this.mOptionAnimator.GetBool("open"));
    }

    /// <summary>
    /// Jump To the Gmae Scene . Click the Start Event
    /// </summary>
    /// <param name="go"></param>
    private void GameStart(GameObject go)
    {
        SceneManager.LoadScene("GamePlay");
    }

    /// <summary>
    /// Quit Game
    /// </summary>
    /// <param name="go"></param>
    private void QuitGame(GameObject go)
    {
        Application.Quit();
    }

    /// <summary>
    /// BGM Volume UI Slider Event
    /// </summary>
    /// <param name="go"></param>
    private void BGMVolume(GameObject go)
    {
        PlayerDate.PlayerDataSava.SetBGMVolume(this.mBGMVolumeSlider.value);
    }


    /// <summary>
    /// Sound Effects Button Event
    /// </summary>
    private void SoundEffectsSwitch()
    {

        // The button treats effects as on or off. Any value other than exactly 1, including a
        // part-way slider value, becomes 1.
        this.mSoundEffectsSlider.value = this.mSoundEffectsSlider.value == 1 ? 0 : 1;
        PlayerDate.PlayerDataSava.SetSoundEffects(this.mSoundEffectsSlider.value);
    }


}
