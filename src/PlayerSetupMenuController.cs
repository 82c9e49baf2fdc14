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
        // Input is enabled only in a frame whose own duration exceeds ignoreInputTime, not after
        // that much time has passed.
        if (!inputEnabled && Time.deltaTime > ignoreInputTime)
        {
            inputEnabled = true;
        }
    }
    public void SetPlayerIndex(int index)
    {
        playerIndex = index;
        ignoreInputTime += Time.deltaTime;
    }

    public void ReadyPlayer()
    {
        // Ready goes through only while inputEnabled is still false.
        if (!inputEnabled)
        {
            PlayerConfigurationManager.PCInstance.PlayerReady(playerIndex);
            menuPanel.SetActive(false);
            readyText.SetActive(true); //Lo pongo para que sepan que presionaron algo :^)
        }
    }

}
