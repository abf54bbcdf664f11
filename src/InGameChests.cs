/*
 * Acts as a collectible chest that removes itself when its id is negative or already recorded
 * under the "Chest" CollectableItem. Otherwise it waits for its own OnDeath event to grant a Chest
 * item, record the id and send an analytics event. With m_blockGameOver set, it registers as a
 * game blocker until an OnDefeated broadcast or its own destruction releases it.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;
using UnityEngine;

public class InGameChests : MonoBehaviour
{
    public int m_chestId;
    public bool m_blockGameOver = true;
    
    void Start()
    {        
        CheckChestID();               
        if (m_blockGameOver)
        {
            Game.Get().AddGameBlocker(gameObject);
        }

        GameEventBroadcaster.StartListening( GameEventTrigger.OnDefeated, RemoveBlocker );
    }

    void OnDestroy()
    {
        // Releasing on destroy frees the blocker even when no OnDefeated broadcast arrives.
        RemoveBlocker(null);
        GameEventBroadcaster.StopListening( GameEventTrigger.OnDefeated, RemoveBlocker );
    }

    void RemoveBlocker(GameObject sender = null, GameEventArgs args = null)
    {
        if (m_blockGameOver)
        {
            Game.Get().RemoveGameBlocker(gameObject);
        }
    }

    void CheckChestID()
    {
        //check if we've already collected this chest before if so remove it
        bool alreadyCollected = false;
        CollectableItem itemObj = InventoryManager.Get().GetItem("Chest") as CollectableItem;
        if ( itemObj != null )
        {
            alreadyCollected = itemObj.HasCollected( m_chestId );
        }

        // A negative id removes the chest as though it had already been collected.
        if ( alreadyCollected || m_chestId < 0 )
        {
            Destroy( gameObject );
        }
        else 
        {
            Debug.Log("StartedListening");
            // The chest needs a GameEventResponder, or this throws.
            GetComponent<GameEventResponder>().StartListening(GameEventTrigger.OnDeath, AddChestToInventory);
        }
    }

    void AddChestToInventory(GameObject sender, GameEventArgs args)
    {
        Debug.Log("AddingChest");
        // Unsubscribing first means a single chest grants only one item.
        GetComponent<GameEventResponder>().StopListening(GameEventTrigger.OnDeath, AddChestToInventory);

        InventoryManager manager = InventoryManager.Get();
        manager.GiveItem("Chest", 1);

        CollectableItem collect = manager.GetItem("Chest") as CollectableItem;
        collect.CollectItem(m_chestId);

        GameSparksManager gsm = GameSparksManager.Get();
        if (gsm != null)
        {
            // For id 7 the event name is "ChestID7".
            string analyticsEvent = "ChestID" + m_chestId.ToString();
            gsm.FireChestRecievedAnalytics(analyticsEvent);
        }
    }
}
