/*
 * Creates a level-up card under this object for a named hero. It forwards the card's request for
 * the next level-up to the assigned TrainingManager.
 */
using UnityEngine;

public class LevelUpNotificationSpawner : MonoBehaviour
{
	public GameObject m_levelUpNotificationPrefab;
	public TrainingManager m_trainingManager;

	public void SpawnLevelUpNotification(string heroName, HeroItem.UpgradeType upgradeType)
	{
		GameObject notification = GameObject.Instantiate(m_levelUpNotificationPrefab, transform);
		LevelUpNotificationManager levelUpManager = notification.GetComponent<LevelUpNotificationManager>();
		// The type must be set before LevelUpHero, which reads it to choose a panel. None lets the
		// hero's own type decide.
		levelUpManager.upgradeType = upgradeType;
		levelUpManager.LevelUpHero(heroName);
		// The card is placed at the spawner's own position, after its content is set.
		notification.transform.localPosition = new Vector3(0,0,0);
	}

	public void NextLevelUpFromTrainingManager()
	{
		m_trainingManager.GetNextLevelUpTimePublic();
	}
}
