/*
 * Binds an InputField to the player's current room index. It shows the stored index on start and
 * writes edits back.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputCurrentRoom : MonoBehaviour
{
    private InputField m_inputBox;

    // Use this for initialization
    void Start()
    {
        m_inputBox = GetComponent<InputField>();
        m_inputBox.text = PlayerInfo.Get().currentRoom.ToString();
    }

    public void InputCurrentRoomIndex(string value)
    {
        int intValue;
        // Text that is not an integer is ignored. Otherwise the box is refreshed with the value
        // SetCurrentRoomIndex returns rather than the typed text.
        if (int.TryParse(value, out intValue))
        {
            int level = PlayerInfo.Get().SetCurrentRoomIndex(intValue);
            m_inputBox.text = level.ToString();
        }
    }
}
