/*
 * One gear grid row for a single slot. It holds a fixed set of item widgets, which Init hides and
 * AddItem reveals one at a time.
 */
using UnityEngine;

public class ScreenGearGridCategory : MonoBehaviour
{
    public GearSlot Slot { get; private set; }
    public int NbItems { get;  private set; }

    public UILabel label;
    public ScreenGearGridCategoryItem[] items;

    public void Init(GearSlot slot)
    {
        Slot = slot;
        // The slot's enum value is used as the index into C.TEXT_SLOT.
        label.text = C.TEXT_SLOT[(int)Slot];
        
        foreach (ScreenGearGridCategoryItem item in items)
        {
            item.gameObject.SetActive(false);
        }
    }

    public ScreenGearGridCategoryItem AddItem(GearData data)
    {
        // A row takes up to four items, so items must hold at least four entries; once the row is
        // full, null is returned and the row is unchanged.
        if (NbItems < 4)
        {
            ScreenGearGridCategoryItem item = items[NbItems];
            item.gameObject.SetActive(true);
            item.SetData(data);
            NbItems++;

            return item;
        }

        return null;
    }
}
