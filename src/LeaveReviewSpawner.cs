/*
 * Shows a review prompt at most once. The prompt appears when the player's unlocked rooms reach
 * m_levelNumber and the player info reports a completed level since the app opened. A PlayerPrefs
 * value records that the prompt appeared, so later Starts skip it. The spawned notification gets
 * this spawner and calls OpenStorefrontURL when its button is pressed.
 */
using UnityEngine;

public class LeaveReviewSpawner : MonoBehaviour
{
	public GameObject m_reviewPrefab;

	public int m_levelNumber;

	public string m_googlePlayStorefront;
	public string m_iOSAppStore;

	public bool m_goToGoogleInEditor;

    // Use this for initialization
    void Start()
    {
    	PlayerInfo playerInfo = PlayerInfo.Get();
    	int playerLevel = playerInfo.unlockedRooms;
    	int reviewPromptsDone = LoadPlayerPref();
        if(playerLevel >= m_levelNumber && reviewPromptsDone == 0 && playerInfo.hasCompletedLevelSinceOpen)
        {
        	// The prompt is created as a sibling of this object under the same parent. It then
        	// gets this spawner so its button can open the store.
        	GameObject reviewNotification = GameObject.Instantiate(m_reviewPrefab, transform.parent);
        	LeaveReviewNotification reviewNotificationScript = reviewNotification.GetComponentInChildren<LeaveReviewNotification>();
        	reviewNotificationScript.spawner = this;
        	Animator reviewNotificationAnimator = reviewNotification.GetComponentInChildren<Animator>();
        	reviewNotificationAnimator.Play("NotificationIn");
        	// Saving right after spawning marks the prompt as done even if the player never
        	// presses its button.
        	SavePlayerPref();
        }
    }

    void SavePlayerPref()
    {
    	PlayerPrefs.SetInt("LeaveReviewPrompt", 1);
    }

    /// <summary>
    /// Returns 0 when the key has never been saved, which lets the prompt show.
    /// </summary>
    int LoadPlayerPref()
    {
    	return PlayerPrefs.GetInt("LeaveReviewPrompt", 0);
    }

    void ClearPlayerPref()
    {
    	PlayerPrefs.SetInt("LeaveReviewPrompt", 0);
    }

    public void OpenStorefrontURL()
    {
    	// Only Android and iOS open a link. The one other case is the Windows editor with
    	// m_goToGoogleInEditor set, which opens the Android link.
    	if(Application.platform == RuntimePlatform.Android)
    	{
    		Application.OpenURL(m_googlePlayStorefront);
    	}
    	else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
    		Application.OpenURL(m_iOSAppStore);
    	}
        else if(m_goToGoogleInEditor && Application.platform == RuntimePlatform.WindowsEditor)
        {
            Application.OpenURL(m_googlePlayStorefront);
        }
    }
}
