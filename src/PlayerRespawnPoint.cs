/*
 * Marks a checkpoint. When an object carrying a PlayerController enters its trigger, this becomes
 * that player's respawn point if none is set or its respawnPriority is strictly higher. When that
 * happens and text is non-empty, the text is shown as a subtitle.
 */
using UnityEngine;







public class PlayerRespawnPoint : MonoBehaviour
{
    public int respawnPriority = 0;
    [Multiline]
    public string text = "";

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider c)
    {
        PlayerController controller = c.GetComponent<PlayerController>();

        if (controller == null)
        {
            return;
        }

        PlayerRespawnPoint last = controller.lastRespawnPoint;

        // An equal priority does not replace the stored point, so re-entering the same checkpoint
        // shows no message again.
        if (last == null || last.respawnPriority < respawnPriority)
        {
            controller.lastRespawnPoint = this;
            
            if (text != null && text != string.Empty)
            {
                DisplayMessage.Show("Subtitle", text, 6, 1);
            }
        }
    }
}
