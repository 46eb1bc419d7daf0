/*
 * Picker for one of a list of texts (time of day, difficulty, language). The arrow buttons step
 * through the list, going round at either end, and the label shows the current entry. keys holds
 * the translation keys of texts, paired by position.
 */
using UnityEngine;
using TMPro;

public class Scroller : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI textObj;

    public string[] texts;
    public string[] keys;
    public int current;

    public void Left()
    {
        if (current == 0)
        {
            current = texts.Length - 1;
        }
        else {
            current--;
        }
        ResetScroller();
    }

    public void Right()
    {
        if (current == texts.Length - 1)
        {
            current = 0;
        }
        else {
            current++;
        }
        ResetScroller();
    }

    public void SetScroller(int setTo)
    {
        current = setTo;
        ResetScroller();
    }

    public void ResetScroller()
    {
        textObj.text = texts[current];
    }
}
