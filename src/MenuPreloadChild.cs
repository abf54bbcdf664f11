/*
 * Registers each menu scene with a MenuPreloadManager when one exists. Preloaded menus can then be
 * switched by turning their contents on and off. The scene that is already active shows its
 * contents and becomes the manager's active scene; each other registering scene hides its
 * contents. Without a manager the scene stands alone, and GoToScene loads scenes through
 * SceneManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuPreloadChild : MonoBehaviour
{
    public GameObject m_sceneContents;
    private string m_sceneName;
    private Scene m_thisScene;

    private MenuPreloadManager m_menuPreloader;

    void Awake()
    {
        m_menuPreloader = MenuPreloadManager.Get();

        if (m_menuPreloader == null)
        {
            Debug.Log("No Preloader present, treating this scene as an independent menu");
            return;
        }

        // The scene name is the key this scene is registered under with the manager.
        m_thisScene = gameObject.scene;
        m_sceneName = m_thisScene.name;
        m_menuPreloader.RegisterSceneInfo(m_sceneName, this);
        string activeSceneName = SceneManager.GetActiveScene().name;
        if (activeSceneName == m_sceneName)
        {
            SetSceneToActive();
            m_menuPreloader.activeScene = this;
            Debug.Log("Loaded Active Scene to Registry");
        }
        else
        {
        	Debug.Log("Loaded inactive Scene to Registry");
        	SetSceneToInactive();
        }
    }

    public void SetSceneToActive()
    {
        m_sceneContents.SetActive(true);
        // This also makes the scene Unity's active scene, where newly created objects are placed.
        SceneManager.SetActiveScene(m_thisScene);
    }

    public void SetSceneToInactive()
    {
        m_sceneContents.SetActive(false);
    }

    public void GoToScene(string sceneName)
    {
        if(m_menuPreloader != null)
        {
            m_menuPreloader.GoToScene(sceneName);
        }
        else
        {
            Debug.Log("Loading Scene: " + sceneName);
            SceneManager.LoadScene(sceneName);
        }
    }
}
