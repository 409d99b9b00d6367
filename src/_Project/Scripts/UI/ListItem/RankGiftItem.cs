/*
 * Shows one list row of three text meshes, filled in a single call with rank, black coin and gold
 * bell strings.
 */
using UnityEngine;

public class RankGiftItem : MonoBehaviour
{

    public TextMesh rankText;
    public TextMesh blackCoinText;
    public TextMesh goldBellText;

    public void set_RankGiftData(string _rankText, string _blackText, string _goldText)
    {
        rankText.text = _rankText;
        blackCoinText.text = _blackText;
        goldBellText.text = _goldText;
    }
}
