/*
 * Two-state UI toggle whose sprite mirrors on: OnClick flips it, and SetToggle sets it directly
 * without flipping, as when restoring a saved value.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomToggle: MonoBehaviour //on off toggle
{
    public bool on;

    [SerializeField] Sprite onImage;
    [SerializeField] Sprite offImage;

    [SerializeField] Image button;

    public void OnClick()
    {
        on = !on;
        if(on)
        {
            button.sprite = onImage;
        }
        else
        {
            button.sprite = offImage;
        }
    }

    public void SetToggle(bool value)
    {
        on = value;
        if(on)
        {
            button.sprite = onImage;
        }
        else
        {
            button.sprite = offImage;
        }
    }
}
