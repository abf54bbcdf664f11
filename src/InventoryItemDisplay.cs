/*
 * Shows the amount of one inventory item in whichever text component the target object carries:
 * Unity UI Text, SuperTextMesh or TextMeshPro. Start looks the item up by the prefab's name, picks
 * the text component, writes the amount and subscribes to the item's value-changed event. Each
 * change either writes the new amount at once or, with tweening on, records start and target
 * values. Update then counts between them over m_tweenTime seconds. OnDestroy removes the
 * subscription.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InventoryItemDisplay : MonoBehaviour
{
    //===============================================
    // DATA FIELDS
    //===============================================

    public InventoryItem m_itemPrefab;

    public GameObject m_targetAmountText;
    public Image m_targetImage;

    public bool m_tweenTextToValue;
    public float m_tweenTime;
    public EasingFunctions.EasingMethod m_tweenEasingMethod;
    public AudioClip m_onValueChangeAudio;

    // Behind the scenes
    private Text m_textObject;
    private SuperTextMesh m_stmObject;
    private TextMeshProUGUI m_tmpObject;

    private bool m_superTextMesh;
    private bool m_textMeshPro;

    //===============================================
    // PRIVATE VARIABLES
    //===============================================

    public bool m_automaticallyUpdateWithGameEventResponder = true;

    /// <summary>
    /// The live item held by InventoryManager, not the prefab. It stays null when the lookup in
    /// Start fails, and OnDestroy checks for that.
    /// </summary>
    private InventoryItem m_item;

    // Tweening
    private bool m_isAnimating;
    private float m_timeElapsed;
    private EasingFunctions.EasingFunction m_tweenFunction;

    /// <summary>
    /// m_currentValue is the number last drawn during a tween. m_startValue and m_targetValue are
    /// its two ends.
    /// </summary>
    private int m_currentValue;
    private int m_startValue;
    private int m_targetValue;

    //===============================================
    // METHODS
    //===============================================

    // Use this for initialization
    private void Start()
    {
        // Tweening
        m_isAnimating = false;
        // The easing function is built here once. Update rebuilds it if it is still null when a
        // tween runs.
        m_tweenFunction = EasingFunctions.Create(m_tweenEasingMethod);

        //Get Inventory Item
        if (m_itemPrefab == null)
        {
            Debug.LogError("Please assign an InventoryItem for the InventoryItemDisplay '" + name + "' to watch");
            return;
        }
        // The item is found by the prefab's name, so the prefab must share its name with an item
        // the InventoryManager holds. With no match, no text is set and no listener is added.
        m_item = InventoryManager.Get().GetItem(m_itemPrefab.name);
        if (m_item == null)
        {
            return;
        }

        m_textObject = m_targetAmountText.GetComponent<Text>();
        m_stmObject = m_targetAmountText.GetComponent<SuperTextMesh>();
        m_tmpObject = m_targetAmountText.GetComponent<TextMeshProUGUI>();

        // When several components exist, this order decides: Text before SuperTextMesh before
        // TextMeshPro. Both flags false means Text.
        if (m_textObject != null)
        {
            m_superTextMesh = false;
            m_textMeshPro = false;
        }
        else if (m_stmObject != null)
        {
            m_superTextMesh = true;
            m_textMeshPro = false;
        }
        else if (m_tmpObject != null)
        {
            m_superTextMesh = false;
            m_textMeshPro = true;
        }
        else
        {
            Debug.LogError(m_targetAmountText + " Does not have text component");
            return;
        }

        if (m_targetAmountText != null)
        {
            SetItemAmountText();
        }

        // Add listener to inventory item
        if (m_item != null && m_automaticallyUpdateWithGameEventResponder)
        {
            // The item's GameEventResponder delivers value changes to UpdateItemAmountText.
            // OnDestroy removes this same method.
            GameEventResponder responder = m_item.GetComponent<GameEventResponder>();
            responder.StartListening(GameEventTrigger.OnItemValueChanged, UpdateItemAmountText);
        }
    }

    private void OnDestroy()
    {
        // The item outlives its displays, so a destroyed display stops listening to it.
        if (m_item != null)
        {
            m_item.GetComponent<GameEventResponder>().StopListening(GameEventTrigger.OnItemValueChanged, UpdateItemAmountText);
        }
    }

    public void ForceValueUpdate()
    {
        UpdateItemAmountText();
    }

    private void SetItemAmountText()
    {
	    // The "n0" format adds group separators and no decimals, so 12345 shows as 12,345 under a
	    // culture that groups with commas.
	    int numShown = m_item.currentAmount;

        if (!m_superTextMesh && !m_textMeshPro)
        {
            m_textObject.text = numShown.ToString("n0");
        }
        else if (m_superTextMesh)
        {
            m_stmObject.Text = numShown.ToString("n0");
        }
        else if (m_textMeshPro)
        {
            m_tmpObject.text = numShown.ToString("n0");
        }
    }

    /// <summary>
    /// The default parameters let this method serve both as the GameEventResponder callback and as
    /// the direct call from ForceValueUpdate.
    /// </summary>
    private void UpdateItemAmountText(GameObject sender = null, GameEventArgs eventArgs = null)
    {
        if (m_item == null)
        {
            Debug.LogError("UpdateItemCountText: Should never be able to hit this, shouldn't be calling an event from a null object");
            return;
        }

        int numShown = m_item.currentAmount;

        // The instant path checks the component references themselves, in the same Text,
        // SuperTextMesh, TextMeshPro order as Start.
        if (!m_tweenTextToValue)
        {
            // Update text without tweening
            if (m_textObject != null)
            {
                m_textObject.text = numShown.ToString();
                return;
            }
            else if (m_stmObject != null)
            {
                m_stmObject.Text = numShown.ToString();
                return;
            }
            else if (m_tmpObject != null)
            {
                m_tmpObject.text = numShown.ToString();
                return;
            }
            else
            {
                Debug.LogError("Text Component for " + m_targetAmountText + " Not Found!");
            }
        }
        else
        {
            int currentNum;
            if (m_textObject != null)
            {
                // The tween starts from the number the text currently shows, parsed with thousands
                // separators allowed. A tween interrupted midway therefore restarts from the
                // displayed value, not from its old start.
                currentNum = int.Parse(m_textObject.text, NumberStyles.AllowThousands);
            }
            else if (m_stmObject != null)
            {
                currentNum = int.Parse(m_stmObject.Text, NumberStyles.AllowThousands);
            }
            else if (m_tmpObject != null)
            {
                currentNum = int.Parse(m_tmpObject.text, NumberStyles.AllowThousands);
            }
            else
            {
                Debug.LogError("Text Component for " + m_targetAmountText + " Not Found!");
                return;
            }

            // Start Tweening
            m_timeElapsed = 0;
            m_isAnimating = true;
            m_currentValue = currentNum;
            m_startValue = currentNum;
            m_targetValue = numShown;
        }

        // The sound plays after an instant update or a tween start. The tween branch skips it when
        // no text component is found, because it returns earlier.
        if(m_onValueChangeAudio != null)
        {
            AudioManager.PlaySound(m_onValueChangeAudio, 1);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (!m_isAnimating)
        {
            return;
        }

        if (m_tweenFunction == null)
        {
            m_tweenFunction = EasingFunctions.Create(m_tweenEasingMethod);
        }

        // Progress is elapsed time over total time, forced to 1 once it reaches the end, so the
        // eased value cannot overshoot on the last frames.
        float newPoint = m_tweenFunction.InOut(m_timeElapsed / m_tweenTime);
        if (m_timeElapsed / m_tweenTime >= 1)
        {
            newPoint = 1;
        }
        // Example: start 100, target 200 and eased point 0.255 give a Lerp of 125.5, floored to
        // 125.
        m_currentValue = (Mathf.FloorToInt(Mathf.Lerp(m_startValue, m_targetValue, newPoint)));
        // Time is added after the value is computed, so each frame draws the value for the time
        // before that frame's delta.
        m_timeElapsed += Time.deltaTime; // track the amount of time that has passed since starting.
        if (m_superTextMesh)
        {
            m_stmObject.Text = m_currentValue.ToString("n0");
        }
        else if (m_textMeshPro)
        {
            m_tmpObject.text = m_currentValue.ToString("n0");
        }
        else
        {
            m_textObject.text = m_currentValue.ToString("n0");
        }

        // Once the elapsed time passes the duration, animation stops and the exact target is
        // written. This covers any shortfall left by the floor.
        if (m_timeElapsed > m_tweenTime)
        {
            m_isAnimating = false;
            if (m_superTextMesh)
            {
                m_stmObject.Text = m_targetValue.ToString("n0");
            }
            else if (m_textMeshPro)
            {
                m_tmpObject.text = m_targetValue.ToString("n0");
            }
            else
            {
                m_textObject.text = m_targetValue.ToString("n0");
            }
        }
    }
}
