using UnityEngine;
using UnityEngine.UI;

public class PlayerSetupMenuController : MonoBehaviour
{
    private int playerIndex;

    float ignoreInputTime = 0.75f;
    [SerializeField]
    private GameObject readyText, menuPanel;
    private bool inputEnabled;

    private void Update()
    {
        // Input is enabled once ignoreInputTime has passed since the menu appeared.
        if (!inputEnabled && Time.time > ignoreInputTime)
        {
            inputEnabled = true;
        }
    }
    public void SetPlayerIndex(int index)
    {
        playerIndex = index;
        ignoreInputTime += Time.time;
    }

    public void ReadyPlayer()
    {
        // Ready goes through only once inputEnabled is true.
        if (inputEnabled)
        {
            PlayerConfigurationManager.PCInstance.PlayerReady(playerIndex);
            menuPanel.SetActive(false);
            readyText.SetActive(true); //Lo pongo para que sepan que presionaron algo :^)
        }
    }

}
