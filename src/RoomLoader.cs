using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoomLoader : MonoBehaviour
{
	public enum DoorType
	{
        None, 
        Normal, 
        Boss, 
        Locked,
        Last,
	};

	public bool m_mainMenu;
	public TransitionDelegate m_roomTransition;

	static RoomLoader s_instance;

	[Header("Add Scenes here")]
	public List<UnityEngine.Object> m_roomScenes = new List<UnityEngine.Object>();
	public int m_numberOfTutorialLevels = 5;

	public List<UnityEngine.Object> m_otherScenes = new List<UnityEngine.Object>();

	[Header("DO NOT EDIT String versions for scene loader")]
	public List<String> m_rooms = new List<String>();
	public List<String> m_others = new List<String>();

	public static RoomLoader Get()
	{
		return s_instance;
	}

	public int numberOfTutorialLevels
	{
		get { return m_numberOfTutorialLevels; }
	}

	void Start()
	{
		if (s_instance != null)
		{
			Debug.LogError("You can only have 1 RoomLoader in the scene, you are attempting to create another one, please fix this");
		}
		s_instance = this;
	}

	public DoorType GetDoorType(int roomIndex)
	{
        if (roomIndex > m_rooms.Count || roomIndex < 0)
        {
            return DoorType.None;
        }

        if (roomIndex == m_rooms.Count)
        {
            return DoorType.Last;
        }

        if (roomIndex > PlayerInfo.Get().unlockedRooms)
        {
            return DoorType.Locked;
        }

        String roomName = m_rooms[roomIndex];
        if (roomName != null && roomName.StartsWith("BL", StringComparison.Ordinal))
        {
            return DoorType.Boss;
        }

        return DoorType.Normal;
	}

	public void TransitionToRoom()
	{
		m_roomTransition.StartTransition(LoadCurrentRoom);
	}

    public void LoadCurrentRoom()
    {
        int currentRoom = PlayerInfo.Get().currentRoom;
        InventoryManager inventoryManager = InventoryManager.Get();
        List<HeroItem> heros = inventoryManager.GetAllItemsOfType<HeroItem>();
        int ownedHeroCount = 0;

        foreach (var hero in heros)
        {
            ownedHeroCount += hero.currentAmount;
        }

        if (currentRoom + 1 < numberOfTutorialLevels || ownedHeroCount <= 4)
        {
            if (currentRoom + 1 < numberOfTutorialLevels)
            {
                SetPartyToDefault();
            }
            LoadRoom(currentRoom);
        }
        else {
            Debug.Log("Loading Scene: " + "PartySelect");
            SceneManager.LoadScene("PartySelect");
        }
    }

    private void SetPartyToDefault(){
		HeroParty playerParty = PlayerInfo.Get().GetComponent<HeroParty>();
		HeroParty defaultParty = GetComponent<HeroParty>();

        playerParty.SetHero(0, defaultParty.m_hero0);
        playerParty.SetHero(1, defaultParty.m_hero1);
        playerParty.SetHero(2, defaultParty.m_hero2);
        playerParty.SetHero(3, defaultParty.m_hero3);
    }

	public void LoadRoom(int roomNumber = -1)
	{
		if (roomNumber < 0)
		{
			roomNumber = PlayerInfo.Get().currentRoom;
		}

		string loadScene = m_rooms[roomNumber];
		if (string.IsNullOrEmpty(loadScene))
		{
			Debug.LogError("No Scene to load at index " + roomNumber );
			return;
		}

		MainMenuMusic.StopPlaying();
		TransitionManager transitionManager = TransitionManager.Get();
		if (transitionManager != null)
		{
			transitionManager.TransitionToScene(loadScene);
		}
		else
		{
			Debug.Log("Loading Scene: "+loadScene);
			SceneManager.LoadScene(loadScene);
		}

		
	}

	public void RestartRoom()
	{
		Debug.Log("Loading Scene: " + SceneManager.GetActiveScene().name);
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

    public void ReturnToLevelSelect()
    {
        Debug.Log("Loading Scene: " + "LevelSelect");
        SceneManager.LoadScene("LevelSelect");
    }

	void OnValidate()
	{
		m_rooms.Clear();
		foreach( UnityEngine.Object scene in m_roomScenes )
		{
			if( scene == null )
			{
				m_rooms.Add(string.Empty);
			}
			else
			{
				if (m_rooms.Contains(scene.name))
				{
					Debug.LogError("Duplicate scene in RoomLoader: Entry no."+m_rooms.Count.ToString() );
				}
				m_rooms.Add(scene.name);
			}
			
		}

        m_others.Clear();        
        foreach (UnityEngine.Object scene in m_otherScenes)
        {
            if (scene == null)
            {
                m_others.Add(string.Empty);
            }
            else
            {
                m_others.Add(scene.name);
            }
        }
	}

}
