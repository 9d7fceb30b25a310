/*
 * Holds a level's display data and fills the opening and winning popups from it.
 * SetUpOpeningScreen writes the title, mission and reward text, shows the target move count as two
 * green digit sprites and starts the reward animation. It also caches the green digit list that
 * SetUpWinningScreen reuses, so it must run first. SetUpWinningScreen shows the target and the
 * player's move counts in green and red digits, then picks a medal, a score from 1 to 3 and a
 * spoken statement by comparing the two counts. Sprite lists and target widgets come from the
 * PuzzleUIInformation object in the scene.
 */
using UnityEngine;

public class JunctionInformation : MonoBehaviour
{
    public string missionText;
    public string rewardText;
    public string unlockedRewardText;
    public string levelTitle;

    public Sprite missionImage;

    private System.Collections.Generic.List<Sprite> greenNumbers;
    private System.Collections.Generic.List<Sprite> redNumbers;

    private UI2DSprite leftNumberGreen;
    private UI2DSprite rightNumberGreen;
    private UI2DSprite leftNumberRed;

    private UI2DSprite rightNumberRed;

    public string animationName;

    public GameObject reward;
    public Vector3 winningPanelPosReward;

    public AudioClip[] startingSounds;
    public AudioClip upgradeSound;

    public int numberOfMoves;
    private GameObject openingPopup;

    private PuzzleUIInformation puzzleUIInformation;

    public bool targetEqualsBest;

    public Camera cam;
    
    public float animationSpeed = 1.0f;

    public Rect viewPort = new Rect (0, 0, 0, 0);
    
    public void SetUpOpeningScreen()
    {
        openingPopup = GameObject.Find("OpeningPopUp");
        openingPopup.transform.FindChild("MainTitle").GetComponentInChildren<UILabel>().text = levelTitle;
                                                           
        puzzleUIInformation = GameObject.Find("PuzzleUIInformation").GetComponent<PuzzleUIInformation>();
    
        greenNumbers = puzzleUIInformation.greenNumbers;
        leftNumberGreen = puzzleUIInformation.leftOpeningNumberGreen;
        rightNumberGreen = puzzleUIInformation.rightOpeningNumberGreen;
      

        // Set up the mission and reward text.

        if (rewardText != string.Empty)
        {
            // The mission image and text are only written when rewardText is set; otherwise the
            // popup keeps what it already shows.
            Transform Mission = openingPopup.transform.FindChild("Mission");
            Mission.GetComponent<UI2DSprite>().sprite2D = missionImage;
            Mission.FindChild("Label").GetComponent<UILabel>().text = missionText;
            
            Transform Reward = openingPopup.transform.FindChild("Reward");
            Reward.FindChild("Label").GetComponent<UILabel>().text = rewardText;
        }

        // Set up the numbers        
        int rightNumber = 0;        
        // Two digits are shown: numberOfMoves 27 gives greenNumbers[2] on the left and
        // greenNumbers[7] on the right; values of 100 or more need a list longer than ten entries.
        rightNumber = numberOfMoves % 10;
        

   
        leftNumberGreen.sprite2D = greenNumbers[numberOfMoves / 10];
      

        rightNumberGreen.sprite2D = greenNumbers[rightNumber];
      
        
        // Set up the animation component. This overrides all other reward animation. 

        if (reward) 
        {
            reward.SetActive(true);
            Animation a = reward.transform.GetChild(0).GetComponent<Animation>();
            // Every state in the Animation gets animationSpeed, so the clip started below plays at
            // that rate.
            foreach (AnimationState state in a)
            {
                state.speed = animationSpeed;
            }

            if (animationName != string.Empty ) 
            {
                // WrapMode.Once stops the clip at its end instead of looping it.
                a.wrapMode = WrapMode.Once;
                a.Play(animationName);
            }                
        }
    }
    
    public void SetUpWinningScreen(int totalMoves)
    {
        if (cam)
        {
            cam.GetComponent<RewardAnimationCameraSize>().boxX = 543;
            cam.GetComponent<RewardAnimationCameraSize>().boxY = 89;
            cam.rect = cam.GetComponent<RewardAnimationCameraSize>().CalculateNewCameraX(cam.rect);
        }

        puzzleUIInformation = GameObject.Find("PuzzleUIInformation").GetComponent<PuzzleUIInformation>();

        redNumbers = puzzleUIInformation.redNumbers;
        leftNumberGreen = puzzleUIInformation.leftWinningNumberGreen;
        rightNumberGreen = puzzleUIInformation.rightWinningNumberGreen;
        leftNumberRed = puzzleUIInformation.leftNumberRed;
        rightNumberRed = puzzleUIInformation.rightNumberRed;
        puzzleUIInformation.rewardUnlockedText.text = unlockedRewardText;
        
        // Set up the reward scene.
        if (reward) 
        {
            reward.SetActive(true);

            // A clip named Shoot is not played here, so that animation only runs from the opening
            // screen.
            if (animationName != "Shoot" &&  animationName != string.Empty) 
            {
                reward.transform.GetChild(0).GetComponent<Animation>().wrapMode = WrapMode.Once;
                reward.transform.GetChild(0).GetComponent<Animation>().Play(animationName);
            }                
        }
        
        // set up the numbers
        int rightNumber = 0;        
        rightNumber = numberOfMoves % 10;
        
        // The target count is shown again in green on the winning-screen widgets, then the
        // player's count in red; e.g. 9 moves gives redNumbers[0] and redNumbers[9].
        leftNumberGreen.sprite2D = greenNumbers[numberOfMoves / 10];    
        rightNumberGreen.sprite2D = greenNumbers[rightNumber];
        
        rightNumber = totalMoves % 10;        

        leftNumberRed.sprite2D = redNumbers[totalMoves / 10];
        rightNumberRed.sprite2D = redNumbers[rightNumber];

        // The concrete Winning subclass name is used as the level key when the medal is recorded.
        Winning winScript = FindObjectOfType<Winning>();

        // set up the medals and doctors statments.
        if (numberOfMoves == totalMoves && targetEqualsBest == false)
        {
            // Random.Range with ints excludes its upper bound, so every statement can be drawn.
            int rand = Random.Range(0, puzzleUIInformation.doctorStatementsEqualMoves.Length);
            // Steps away from the comment shown last time so it is not repeated, when there is
            // another one.
            while (rand == PlayerPrefs.GetInt("EqualMoves") && puzzleUIInformation.doctorStatementsEqualMoves.Length > 1)
            {
                if (rand < puzzleUIInformation.doctorStatementsEqualMoves.Length - 1) rand += 1;
                else rand -= 1;
            }

            // An equal count without targetEqualsBest earns medals[1] and a score of 2.
            puzzleUIInformation.achievement.sprite2D = puzzleUIInformation.medals[1];
            puzzleUIInformation.rewardText.text = puzzleUIInformation.doctorStatementsEqualMoves[rand].statement;
            AudioManager.PlayImmediateOneShot(puzzleUIInformation.doctorStatementsEqualMoves[rand].clip, AudioManager.Channel.PlayerVO);
            // Storing the index lets the next win in this category step past it;
            // PlayerPrefs.GetInt gives 0 for a key never stored, so index 0 is skipped the first
            // time when another statement exists.
            PlayerPrefs.SetInt("EqualMoves", rand);

           
            PRIROZA.GC_Data.ReceivedMedalForLevel(winScript.GetType().ToString(), 2); // set the score. 
        }
        else if (numberOfMoves < totalMoves)
        {
            // Reached when the player used more moves than the target, e.g. 12 targeted and 15
            // used: medals[2] and a score of 1.
            int rand = Random.Range(0, puzzleUIInformation.doctorStatementsAboveMoves.Length);
            // The same stepping as above: with three statements and 2 stored, a draw of 2 moves
            // down to 1.
            while (rand == PlayerPrefs.GetInt("MoreMoves") && puzzleUIInformation.doctorStatementsAboveMoves.Length > 1)
            {
                if (rand < puzzleUIInformation.doctorStatementsAboveMoves.Length -1 ) rand +=1;
                else rand -=1;
            }

            puzzleUIInformation.achievement.sprite2D = puzzleUIInformation.medals[2];
            puzzleUIInformation.rewardText.text = puzzleUIInformation.doctorStatementsAboveMoves[rand].statement;
            AudioManager.PlayImmediateOneShot(puzzleUIInformation.doctorStatementsAboveMoves[rand].clip, AudioManager.Channel.PlayerVO);
            PlayerPrefs.SetInt("MoreMoves", rand);
            PRIROZA.GC_Data.ReceivedMedalForLevel(winScript.GetType().ToString(), 1); // set the score. 
        }
        else if (numberOfMoves > totalMoves || (numberOfMoves == totalMoves && targetEqualsBest == true))
        {
            // Reached for fewer moves than the target, or for an equal count when targetEqualsBest
            // is set: medals[0] and a score of 3. The three branches cover every pair of counts,
            // so exactly one of them runs.
            int rand = Random.Range(0, puzzleUIInformation.doctorStatementsLessMoves.Length);
            while (rand == PlayerPrefs.GetInt("LessMoves") && puzzleUIInformation.doctorStatementsLessMoves.Length > 1)
            {
                if (rand < puzzleUIInformation.doctorStatementsLessMoves.Length - 1) rand += 1;
                else rand -= 1;
            }

            puzzleUIInformation.achievement.sprite2D = puzzleUIInformation.medals[0];
            puzzleUIInformation.rewardText.text = puzzleUIInformation.doctorStatementsLessMoves[rand].statement;
            AudioManager.PlayImmediateOneShot(puzzleUIInformation.doctorStatementsLessMoves[rand].clip, AudioManager.Channel.PlayerVO);
            PlayerPrefs.SetInt("LessMoves", rand);
            PRIROZA.GC_Data.ReceivedMedalForLevel(winScript.GetType().ToString(), 3); // set the score. 
        }

      
        // The medal widget gets a fixed size after whichever branch ran.
        puzzleUIInformation.achievement.width = 400;
        puzzleUIInformation.achievement.height = 440;
        
        
    }
}
