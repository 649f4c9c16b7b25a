// Scene 1's shop and inventory: ItemSlot's buying, stacking, selecting, dropping and deleting; InventoryManager.
using System.Linq;
using UnityEngine;
using Xunit;

public class InventoryTests
{
    /// <summary>
    /// The ItemSlot on the object named "Slot" plus the number, counting from 1.
    /// </summary>
    private static ItemSlot Slot(int number) => Play.Get<ItemSlot>("Slot" + number);

    [Fact]
    public void BuyingTakesTheCostAndFillsTheFirstFreeSlot()
    {
        using var play = new Play(1);
        play.Settle();
        // Each right-click buys one unit into the first free slot: the two purchases together take
        // the coins down to 560, and the buy sound plays.
        play.Do("click Shop", "rclick Shop Paracetamol", "rclick Shop Amoxicillin");
        Assert.Equal("560", Play.Text("Coins"));
        Assert.Equal(("Paracetamol", 1, "Amoxicillin"), (Slot(1).itemName, Slot(1).quantity, Slot(2).itemName));
        Assert.Contains("Sound: Buy", play.Output);
    }

    [Fact]
    public void BuyingWithTooFewCoinsWarnsAndTakesNothing()
    {
        using var play = new Play(1, Play.Record.Replace(@"""120""", @"""-450"""));
        play.Settle();
        // The first Amoxicillin is bought, leaving 10 coins; the second is refused with
        // LowCoinsWarning and the NotBuy sound, so slot 2 stays empty.
        play.Do("click Shop", "rclick Shop Amoxicillin", "rclick Shop Amoxicillin");
        Assert.Equal("10", Play.Text("Coins"));
        Assert.True(Play.Shown("LowCoinsWarning"));
        Assert.Contains("Sound: NotBuy", play.Output);
        Assert.Equal("", Slot(2).itemName ?? "");
    }

    [Fact]
    public void AFullInventoryRefusesTheNextPurchase()
    {
        using var play = new Play(1);
        play.Settle();
        play.Do("click Shop");
        // Each Paracetamol takes a slot of its own; once every slot holds one, fullCapacity is
        // set, FullWarning shows and the remaining purchases take no coins.
        for (int i = 0; i < 8; i++)
            play.Do("rclick Shop Paracetamol");
        Assert.True(Play.The<InventoryManager>().fullCapacity);
        Assert.True(Play.Shown("FullWarning"));
        Assert.Equal("500", Play.Text("Coins"));
        Assert.All(Play.The<InventoryManager>().itemSlot, slot => Assert.Equal("Paracetamol", slot.itemName));
    }

    [Fact]
    public void ASlotStacksUpToItsCapAndReturnsTheRest()
    {
        using var play = new Play(1, null);
        // AddItem returns what does not fit: a slot holds at most 5, so 3 fit, then 2 of the next
        // 4 fit and 2 come back, and once the slot is full all 4 come back.
        Assert.Equal(0, Slot(1).AddItem("Ibuprofen", 3, null, ""));
        Assert.Equal(2, Slot(1).AddItem("Ibuprofen", 4, null, ""));
        Assert.True(Slot(1).isFull);
        Assert.Equal(4, Slot(1).AddItem("Ibuprofen", 4, null, ""));
        Assert.Equal(5, Slot(1).quantity);
    }

    [Fact]
    public void SelectingASlotHighlightsOnlyItAndShowsItsDescription()
    {
        using var play = new Play(1);
        play.Settle();
        // Selecting the empty Slot2 shows the "Empty" description image and no Drop or Delete
        // button; selecting Slot1 moves the highlight and shows Ibuprofen's name and text.
        play.Do("click Shop", "rclick Shop Ibuprofen", "click Close Shop", "click Slot2");
        Assert.False(Play.Shown("Drop") || Play.Shown("Delete"));
        Assert.Equal("Empty", Play.Get<UnityEngine.UI.Image>("DescriptionImage").sprite.name);
        play.Do("click Slot1");
        Assert.True(Play.Shown("Slot1 Selected") && !Play.Shown("Slot2 Selected"));
        Assert.Equal(("Ibuprofen", "Anti-inflammatory pain reliever."), (Play.Text("DescriptionName"), Play.Text("DescriptionText")));
        Assert.True(Play.Shown("Drop") && Play.Shown("Delete"));
    }

    [Fact]
    public void DroppingOrDeletingTheLastUnitEmptiesTheSlotAndClearsTheFullFlag()
    {
        using var play = new Play(1);
        play.Settle();
        play.Do("click Shop");
        for (int i = 0; i < 7; i++)
            play.Do("rclick Shop Paracetamol");
        // Seven purchases leave the inventory full; dropping the single unit in slot 1 clears its
        // name, count and sprite and lifts the full flag and its warning.
        play.Do("click Close Shop", "click Slot1", "click Drop");
        Assert.Equal(("", 0), (Slot(1).itemName, Slot(1).quantity));
        Assert.Equal("Empty", Play.Get<UnityEngine.UI.Image>("Slot1 Image").sprite.name);
        Assert.False(Play.The<InventoryManager>().fullCapacity || Play.Shown("FullWarning"));
        // Deleting slot 2's only unit empties it as well, and the Drop button is hidden again.
        play.Do("click Slot2", "click Delete");
        Assert.Equal(("", 0), (Slot(2).itemName, Slot(2).quantity));
        Assert.False(Play.Shown("Drop"));
    }
}
