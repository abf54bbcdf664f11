/*
 * On any 2D collision, invokes m_switchTrigger and, depending on m_switchType, toggles
 * m_switchTarget by parenting an enable or disable animation prefab under it. The once-only modes
 * destroy this component after the first hit and leave the target as it is. m_switchTargetEnabled
 * tracks the target's state and flips only when an animation prefab actually spawns.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnHitSwitch : MonoBehaviour
{
	public enum SwitchTypes
	{
		Toggle              = 0,
		OnceOnly            = 1,
		EventAlways         = 2,
		EventOnce           = 3,
	};

	public SwitchTypes 	m_switchType;
	public GameObject 	m_switchTarget;

	public bool 		m_switchTargetEnabled = true;

	public GameObject	m_onEnableAnimation;
	public GameObject 	m_onDisableAnimation;

	public UnityEvent	m_switchTrigger;

	private void Start()
	{
		// A target that starts disabled is deactivated and pushed 12 units back along z.
		if (!m_switchTargetEnabled && m_switchTarget != null)
		{
			m_switchTarget.SetActive(false);
			m_switchTarget.transform.position += new Vector3(0, 0, -12);
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		m_switchTrigger.Invoke();
		if (m_switchType == SwitchTypes.EventOnce)
		{
			Destroy(this);
		}
		else if (m_switchType == SwitchTypes.OnceOnly)
		{
			if (m_switchTargetEnabled)
			{
				PlayDisableAnimation();
			}
			else
			{
				PlayEnableAnimation();
			}
			Destroy(this);
		}
		else if (m_switchType == SwitchTypes.Toggle)
		{
			if (m_switchTargetEnabled)
			{
				PlayDisableAnimation();
			}
			else
			{
				PlayEnableAnimation();
			}
		}
	}

	private void PlayDisableAnimation()
	{
		bool foundOtherAnimation = false;

		foreach (Transform child in m_switchTarget.transform)
		{
			var animtionQueue = child.GetComponent<AnimationQueue>();

			if (animtionQueue != null)
			{ 
				foundOtherAnimation = true;
			}
		}

		// Any child of the target with an AnimationQueue blocks the switch: no prefab spawns and
		// the state flag stays as it was. Disabling never deactivates the target here.
		if (!foundOtherAnimation)
		{
			GameObject switchAnimation = Instantiate(m_onDisableAnimation);
			switchAnimation.transform.parent = m_switchTarget.transform;
			m_switchTargetEnabled = false;
		}

	}

	private void PlayEnableAnimation()
	{
		bool foundOtherAnimation = false;
		
		foreach (Transform child in m_switchTarget.transform)
		{
			var animtionQueue = child.GetComponent<AnimationQueue>();

			if (animtionQueue != null)
			{ 
				foundOtherAnimation = true;
			}
		}

		if (!foundOtherAnimation)
		{
			m_switchTarget.SetActive(true);
			GameObject switchAnimation = Instantiate(m_onEnableAnimation);
			switchAnimation.transform.parent = m_switchTarget.transform;
			m_switchTargetEnabled = true;
		}
	}
}
