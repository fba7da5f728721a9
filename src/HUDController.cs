/*
 * Heads-up display that shows the goo count. In Awake it becomes Current and subscribes to
 * goo-level changes, writing each new value into the text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDController : MonoBehaviour
{
    public Text GooLevelValue;

    public static HUDController Current { get; private set; }

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        Current = this;

        // The Necromancer fires this event from AddGoo and UseGoo with the new total.
        EventManager.SubscribeGooLevelChanged(SetGooCount);
    }

    public void SetGooCount(int value)
    {
        GooLevelValue.text = value.ToString();
    }

}
