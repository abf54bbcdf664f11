/*
 * Wires a review notification's button to open the store page through the LeaveReviewSpawner that
 * created it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LeaveReviewNotification : MonoBehaviour
{
	public Button m_loadStorefrontButton;

	private LeaveReviewSpawner m_spawner;
	private bool m_listenerAdded;

	public LeaveReviewSpawner spawner
	{
		get
		{
			return m_spawner;
		}
		set
		{
			m_spawner = value;
			AddListenerToButton();
		}
	}

    void Start()
    {
    	if(m_spawner != null)
    	{
    		AddListenerToButton();
    	}
    }

    void AddListenerToButton()
    {
   		// The flag adds the listener only once, since both the spawner setter and Start call this.
   		// The delegate reads m_spawner at click time.
   		if(!m_listenerAdded)
   		{
    		m_loadStorefrontButton.onClick.AddListener(delegate
			{
				m_spawner.OpenStorefrontURL();
			});
			m_listenerAdded = true;
   		}
    }
}
