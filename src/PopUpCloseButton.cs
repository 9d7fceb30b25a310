/*
 * Closes the popup that is its parent, with behaviour chosen by that parent's name. For the
 * opening popup, a click starts the level's intro: hand pointers or chat flags chosen by
 * substrings of the Winning type name, the enemy demo or a timeline slide-in, any tutorial, a
 * starting voice-over, and the level's partial functions. For other popups it fades in or hides
 * returnToPlat depending on the hint button's resetBackButton. In both cases any reward object is
 * hidden before the parent is deactivated. Start sets up the opening screen and queues its upgrade
 * sound.
 */
using UnityEngine;

public class PopUpCloseButton : MonoBehaviour
{
    private EnemyDemo eD;
    [SerializeField]
    private GameObject skipButton;
    [SerializeField]
    private GameObject returnToPlat;
    [SerializeField]
    private HintButton hB;
    [SerializeField]
    private GameObject tutorialHand;
    [SerializeField]
    private PlayButton pb;

    public AudioClip click;

    GameObject levelData;

    void OnEnable()
    {
        // Re-announces the opening screen each time the opening popup is enabled.
        if (transform.parent.name == "OpeningPopUp")
        {
            Messenger.Broadcast("SHOW_OPENING_SCREEN", MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// Raises the click event.
    /// </summary>
    void OnClick()
    {
        AudioManager.PlayOneShot(click);

        levelData = GameObject.Find("LevelSpecificData");

        JunctionInformation ji = levelData.GetComponent<JunctionInformation>();

        if (transform.parent.name == "OpeningPopUp")
        {
            // Each check is a substring test on the type name, so one name can match several of
            // them.
            Winning levelChecker = GameObject.Find("Winning").GetComponent<Winning>();
            if (levelChecker.GetType().ToString().Contains("2"))
            {
                GameObject.Find("HandPointing").GetComponent<HandPointingJunction2>().ShowHands();
            }

            if (levelChecker.GetType().ToString().Contains("3"))
            {
                GameObject.Find("HandPointing").GetComponent<HandPointingJunction3>().ShowHands();
            }

            if (levelChecker.GetType().ToString().Contains("5"))
            {
                Object.FindObjectOfType<NewCommandsGlow>().ShowDoctorChatOnStart = true;
            }

            if (levelChecker.GetType().ToString().Contains("7"))
            {
                Object.FindObjectOfType<NewCommandsGlow>().ShowDoctorChatOnStart = true;
            }

            GameObject cam;
            cam = GameObject.Find("PuzzleMainCamera");
            // Levels with an EnemyDemo on the camera play that demo, showing the skip button if
            // one is set. The others slide the timeline in.
            if (cam.GetComponent<EnemyDemo>() != null)
            {
                if (skipButton)
                {
                    skipButton.SetActive(true);
                }
                eD = cam.GetComponent<EnemyDemo>();
                eD.StartEnemyAnimation();
            }
            else
            {
                GameObject h;
                h = GameObject.FindGameObjectWithTag("TimeLinePanel");
                h.GetComponent<TweenAlpha>().PlayForward();
                h.GetComponent<TweenPosition>().PlayForward();

                if (levelChecker.GetType().ToString().Contains("7"))
                {
                    // For type names containing 7, the timeline is put at snap point 1 facing up,
                    // and its OnClick is called.
                    TimelinePanel tlp = h.GetComponentInChildren<TimelinePanel>();
                    tlp.snapPoint = 1;
                    tlp.up = true;
                    tlp.OnClick();
                }

                if (levelChecker.GetType().ToString().Contains("8"))
                {
                    ((Junction8)levelChecker).SetTutorialHand(tutorialHand);
                }
            }

            // Checks to see if the tutorial object still exists.
            GameObject tutorialObject = GameObject.Find("Tutorial");
            if (tutorialObject != null)
            {
                tutorialObject.GetComponent<Tutorial>().StartTutorial();
            }

            // Sets up the PulseCommand.
            GameObject temp = GameObject.Find("PulseCommand");
            if (temp != null)
                temp.GetComponent<NewCommandsGlow>().GlowCommands();

            // For type names without "11", a random starting sound is queued on the player voice
            // channel. Random.Range with ints excludes the upper bound, so with 3 sounds the index
            // is 0, 1 or 2.
            if (ji != null && ji.startingSounds != null && ji.startingSounds.Length > 0 && !levelChecker.GetType().ToString().Contains("11"))
            {
                int index = Random.Range(0, ji.startingSounds.Length);
                AudioManager.PlayQueuedOneShot(
                    ji.startingSounds[index],
                    AudioManager.Channel.PlayerVO);
            }

            else if (ji != null && ji.startingSounds != null && ji.startingSounds.Length > 0)
            {
                // This branch is reached only when the name contains "11". In either case
                // audioPlaying ends up true, and PlayButton.Update then shows the tardis and
                // subtitles once the voice channel is silent.
                pb = FindObjectOfType<PlayButton>();

                if (AudioManager.IsChannelPlaying(AudioManager.Channel.PlayerVO))
                {
                    pb.audioPlaying = true;
                }
                else
                {
                    if (!levelChecker.GetType().ToString().Contains("11"))
                    {
                        pb.audioPlaying = false;
                        int index = Random.Range(0, ji.startingSounds.Length);
                        AudioManager.PlayQueuedOneShot(
                            ji.startingSounds[index],
                            AudioManager.Channel.PlayerVO);
                    }
                    else
                    {
                        pb.audioPlaying = true;
                    }
                }
            }

            // Partials are loaded from a resource path built from the type name plus "_Partials".
            GetComponent<LoadFunction>().LoadInFunction("PuzzleJunctionPartials/" + levelChecker.GetType().ToString() + "_Partials");
            if (levelChecker.GetType().ToString().Contains("9"))
            {
                // For type names containing 9, a hand is created under the "If(Clone)" object at
                // local (13, 190, 0) and handed to NewCommandsGlow, which moves it between that
                // position and y = 500.
                GameObject chatHand = Instantiate(tutorialHand, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                chatHand.transform.parent = GameObject.Find("If(Clone)").transform;
                chatHand.transform.localScale = new Vector3(1, 1, 1);
                chatHand.transform.rotation = new Quaternion(180, chatHand.transform.rotation.y, chatHand.transform.rotation.z, chatHand.transform.rotation.w);
                chatHand.transform.localPosition = new Vector3(13, 190, 0);
                NewCommandsGlow commandsGlow = Object.FindObjectOfType<NewCommandsGlow>();
                commandsGlow.hands.Add(chatHand);
                commandsGlow.chatHand = true;
                commandsGlow.startPos = chatHand.transform.localPosition;
                commandsGlow.endPos = new Vector3(chatHand.transform.localPosition.x, 500, 0);
            }
        }
        else if (!hB.resetBackButton)
        {
            // For popups other than the opening one, returnToPlat fades in and the hint button
            // moves to its second round, unless resetBackButton is set, in which case returnToPlat
            // is hidden.
            returnToPlat.GetComponent<TweenAlpha>().PlayForward();
            hB.secondRound = true;
        }
        else if (hB.resetBackButton)
        {
            returnToPlat.SetActive(false);
        }

        if (ji != null && ji.reward != null)
        {
            ji.reward.SetActive(false);
        }

        // Closing always works by deactivating the parent popup.
        transform.parent.gameObject.SetActive(false);
    }

    void Start()
    {
        // Only the opening popup prepares its screen and queues the upgrade sound on the player
        // voice channel.
        if (transform.parent.name == "OpeningPopUp")
        {
            JunctionInformation ji = GameObject.Find("LevelSpecificData").GetComponent<JunctionInformation>();
            ji.SetUpOpeningScreen();
            AudioManager.PlayQueuedOneShot(ji.upgradeSound, AudioManager.Channel.PlayerVO);
        }
    }

    void Update()
    {
    }
}
