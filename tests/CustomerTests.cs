// Scene 1's customers: CustomerSpawner and CustomerMovement, CustomerPrescription's orders, CircularTimer.
using System.Linq;
using UnityEngine;
using Xunit;

public class CustomerTests
{
    /// <summary>
    /// The scene's CustomerPrescription, read for its dialogue list and called to complete an
    /// order.
    /// </summary>
    private static CustomerPrescription Orders => Play.The<CustomerPrescription>();
    /// <summary>
    /// The dialogue whose text is on screen now; Single throws when no entry or more than one
    /// matches, so a test fails if the panel shows text outside the list.
    /// </summary>
    private static DialogueData Current => Orders.dialogueDataList.Single(d => d.dialogueText == Play.Text("DialogueText"));

    /// <summary>Opens the customer panel at the counter once a customer stands there.</summary>
    private static Play Serve(string database = Play.Record)
    {
        // Eight seconds lets the first customer reach the counter, where it stands by 7.5 s; then
        // the player steps up to the counter and presses E.
        var play = new Play(1, database);
        play.Do("wait 8", "move Player 0 0 2", "key E");
        return play;
    }

    private static void Buy(Play play, params string[] medicines)
    {
        // A right-click on a shop item buys one unit of it, so each name listed buys one unit.
        play.Do("click Shop");
        foreach (string medicine in medicines)
            play.Do("rclick Shop " + medicine);
        play.Do("click Close Shop");
    }

    [Fact]
    public void ACustomerWalksToTheCounterAndAfterTheOrderLeavesAndTheNextComes()
    {
        using var play = new Play(1);
        // No customer exists at 1.9 s; by 7.5 s one has reached CounterPoint, and it is still
        // there a second later because no order is done yet.
        play.Do("wait 1.9");
        Assert.Null(Play.The<CustomerMovement>());
        play.Do("wait 5.6");
        CustomerMovement customer = Play.The<CustomerMovement>();
        Assert.Equal(Play.Object("CounterPoint").transform.position, customer.transform.position);
        play.Do("wait 1");
        Assert.Equal(Play.Object("CounterPoint").transform.position, customer.transform.position);
        // Completing the order sends the customer off: it reaches ExitPoint within 4.8 s, is
        // destroyed 0.3 s later, and a new customer appears within 5.2 s more.
        Orders.CompletedOrder();
        play.Do("wait 4.8");
        Assert.Equal(Play.Object("ExitPoint").transform.position, customer.transform.position);
        play.Do("wait 0.3");
        Assert.True(customer == null);
        play.Do("wait 5.2");
        Assert.NotNull(Play.The<CustomerMovement>());
    }

    [Fact]
    public void AcceptShowsEachUnusedDialogueOnceAndOneOrderAtATime()
    {
        using var play = Serve();
        var seen = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 3; i++)
        {
            // The first Accept opens the order; the second only logs that an order is in progress
            // and leaves the dialogue as it was; Reject then frees the counter for the next round.
            play.Do("click Accept");
            DialogueData order = Current;
            Assert.Equal((order.prescriptionDetails, order.rxLabel), (Play.Text("PrescriptionText"), Play.Text("RxLabel")));
            Assert.Equal(order.image.sprite, Play.Any("PrescriptionImage").GetComponent<UnityEngine.UI.Image>().sprite);
            // The prescription sheet is shown exactly when rxLabel is not "No Prescription
            // Needed".
            Assert.Equal(order.rxLabel != "No Prescription Needed", Play.Shown("Prescription"));
            play.Do("click Accept");
            Assert.Equal(order.dialogueText, Play.Text("DialogueText"));
            seen.Add(order.dialogueText);
            play.Do("click Reject");
        }
        // Three rejected rounds give three different dialogues, and after them one more Accept
        // reports that all have been shown.
        Assert.Equal(3, seen.Distinct().Count());
        Assert.Contains("Order is already in progress!", play.Output);
        play.Do("click Accept");
        Assert.Contains("All dialogues have been shown!", play.Output);
    }

    [Fact]
    public void GivingTheNeededMedicinesPaysAndSendsTheCustomerAway()
    {
        // Over a thousand coins on a device whose culture groups digits with dots.
        using var play = new Play(1, Play.Record.Replace(@"""120""", @"""700"""), culture: "de-DE");
        play.Do("wait 8", "move Player 0 0 2", "key E");
        play.Do("click Accept");
        DialogueData order = Current;
        string[] needed = order.medicineNameNeeded.Split(", ");
        Buy(play, needed);
        // Coins are read after the medicines are bought, so the expected sum checks only the
        // payment: the order's coinToReward plus 20.
        int coins = int.Parse(Play.Text("Coins").Replace(",", ""));
        play.Do("wait 1", "click Show Order", "click Give Order");
        Assert.Equal(coins + order.coinToReward + 20, int.Parse(Play.Text("Coins").Replace(",", "")));
        Assert.Contains("Sound: Correct", play.Output);
        Assert.Equal(1, PlayerPrefs.GetInt("user_completedOrder"));
        // The timer window of 60.8 to 61 means it was reset to about 61 s on delivery; every slot
        // is then emptied, the panel closed and a FloatingCoins clone spawned.
        Assert.InRange(Play.The<CircularTimer>().time, 60.8f, 61f);
        Assert.All(Play.The<InventoryManager>().itemSlot, slot => Assert.Equal("", slot.itemName ?? ""));
        Assert.False(Play.Shown("CustomerPanel"));
        Assert.NotNull(GameObject.Find("FloatingCoins(Clone)"));
        // Walking away and back reopens the panel in its starting state: Accept and Show Order
        // visible, Give Order and OrderPanel hidden.
        play.Do("move Player 0 0 -20", "move Player 0 0 2", "key E");
        Assert.True(Play.Shown("Accept") && Play.Shown("Show Order") && !Play.Shown("Give Order") && !Play.Shown("OrderPanel"));
    }

    [Fact]
    public void RepeatsAreCountedAndOnlyTheNeededUnitsLeaveTheSlots()
    {
        using var play = Serve();
        play.Settle();
        // Settle first so the dialogue list is filled, then keep only the order for two
        // Amoxicillin so that Accept must pick it.
        Orders.dialogueDataList.RemoveAll(d => d.medicineNameNeeded != "Amoxicillin, Amoxicillin");
        Buy(play, "Amoxicillin", "Paracetamol");
        // One Amoxicillin and one Paracetamol do not match the order: WrongOrderText shows, the
        // wrong sound plays and the coins stay at 560, the amount left after the purchases.
        play.Do("click Accept", "click Show Order", "click Give Order");
        Assert.True(Play.Shown("WrongOrderText"));
        Assert.Contains("Sound: Wrong", play.Output);
        Assert.Equal("560", Play.Text("Coins"));
        Buy(play, "Amoxicillin");
        play.Do("click Give Order");
        // The second Amoxicillin goes into slot 3, the first free one; giving the order takes both
        // Amoxicillin units from slots 1 and 3 and leaves Paracetamol in slot 2.
        Assert.Equal(new[] { "", "Paracetamol", "" }, Play.The<InventoryManager>().itemSlot.Take(3).Select(slot => slot.itemName));
    }

    [Fact]
    public void RejectingCountsAFailureResetsTheTimerAndFreesTheCounter()
    {
        using var play = Serve();
        // Two seconds after Accept the timer has counted down into 50 to 59, and its label shows
        // the whole seconds left, rounded down.
        play.Do("click Accept", "wait 2");
        CircularTimer timer = Play.The<CircularTimer>();
        Assert.InRange(timer.time, 50f, 59f);
        Assert.Equal(Mathf.FloorToInt(timer.time).ToString(), timer.GetComponentInChildren<TMPro.TMP_Text>().text);
        // Reject records one failed order in PlayerPrefs and resets the timer to about 61 s, as
        // delivery does; the next Accept draws a different dialogue, since the rejected one counts
        // as used.
        play.Do("click Reject");
        Assert.Equal(1, PlayerPrefs.GetInt("user_failedOrder"));
        Assert.InRange(Play.The<CircularTimer>().time, 60.8f, 61f);
        string first = Play.Text("DialogueText");
        play.Do("click Accept");
        Assert.NotEqual(first, Play.Text("DialogueText"));
    }
}
