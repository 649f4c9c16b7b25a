/*
 * Holds one customer request: its texts, the medicines needed as one comma-separated string, the
 * quantity and the coin reward.
 */
using UnityEngine;

[System.Serializable]
public class DialogueData
{
    public string dialogueText;
    [TextArea] public string prescriptionDetails;
    public string rxLabel;
    public UnityEngine.UI.Image image;
    public string medicineNameNeeded;
    public int quantityNeeded;
    public int coinToReward;
}
