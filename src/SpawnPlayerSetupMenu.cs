/*
 * When this object wakes, creates a setup menu under the scene's MainLayout object and sets this
 * PlayerInput's UI input module to the menu's module. It also gives the menu this player's index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

public class SpawnPlayerSetupMenu : MonoBehaviour
{
    public GameObject menuPrefab;
    public PlayerInput input;
    void Awake()
    {
        //Attach the menu's UI input module to the PlayerInput
        var rootMenu = GameObject.Find("MainLayout");
        // If MainLayout is not found, no menu is created and the input's UI module is left
        // unchanged.
        if (rootMenu != null)
        {
            var menu = Instantiate(menuPrefab, rootMenu.transform);
            input.uiInputModule = menu.GetComponentInChildren<InputSystemUIInputModule>();
            menu.GetComponent<PlayerSetupMenuController>().SetPlayerIndex(input.playerIndex);
        }
    }
}
