// Build index 1, "Game": the pharmacy. World objects first (lights, spawner, stations, the player),
// then the Canvas (HUD and panels), then the wiring of the player's scripts to the UI.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using B = Build;

internal static class GameScene
{
    // The medicines on sale: name, price, description.
    private static readonly (string name, int cost, string description)[] Medicines =
    {
        ("Paracetamol", 20, "Relieves pain and fever. No prescription needed."),
        ("Amoxicillin", 40, "Antibiotic for bacterial infections. Prescription needed."),
        ("Ibuprofen", 30, "Anti-inflammatory pain reliever."),
        ("Cetirizine", 25, "Antihistamine for allergies."),
    };

    // Layers of the four stations, one each, so each interaction sees only its own.
    private const int CounterLayer = 8, LibraryLayer = 9, ConverterLayer = 10, ManagerLayer = 11;

    public static void Build()
    {
        B.Audio();
        B.EventSystem();

        // ---- World ----
        Light sun = B.Obj("Sun", new Vector3(0, 50, 0)).AddComponent<Light>();
        Light moon = B.Obj("Moon", new Vector3(0, 50, 0)).AddComponent<Light>();
        GameObject counterPoint = B.Obj("CounterPoint", new Vector3(0, 0, 0));
        GameObject exitPoint = B.Obj("ExitPoint", new Vector3(10, 0, -10));
        GameObject spawner = B.Obj("CustomerSpawner", new Vector3(0, 0, -10));
        B.Add<CustomerSpawner>(spawner, ("customerPrefabs", new[] { Customer("Customer1"), Customer("Customer2") }),
            ("destinationPoint", counterPoint.transform), ("endPoint", exitPoint.transform),
            ("minimumSpawnTime", 2f), ("maximumSpawnTime", 5f));

        GameObject counter = Station("Counter", new Vector3(0, 0, 3), CounterLayer);
        GameObject counterTop = B.Obj("CounterTop", new Vector3(0, 1, 3), counter);
        var counterScript = B.Add<Counter>(counter, ("counterTopPoint", counterTop.transform));
        Station("Library", new Vector3(20, 0, 0), LibraryLayer);
        Station("Converter", new Vector3(-20, 0, 0), ConverterLayer);
        Station("Manager", new Vector3(0, 0, 30), ManagerLayer);

        GameObject player = B.Obj("Player", new Vector3(0, 0, -20));
        var inventoryInteraction = player.AddComponent<InventoryInteraction>();
        var prescription = player.AddComponent<CustomerPrescription>();
        var library = player.AddComponent<LibraryInteraction>();
        var converterInteraction = player.AddComponent<ConverterInteraction>();
        var managerInteraction = player.AddComponent<ManagerInteraction>();
        var gameInput = player.AddComponent<GameInput>();
        gameInput.OnInteractAction += (sender, e) => Host.Print("Player input: interact");
        var characters = Enumerable.Range(0, 6).Select(i => B.Obj("Character" + i, player, active: false)).ToArray();

        var medicalObjectSO = ScriptableObject.CreateInstance<MedicalObjectSO>();
        medicalObjectSO.name = medicalObjectSO.objectName = "Medicine Box";
        medicalObjectSO.sprite = B.Sprite("Medicine Box");
        var box = B.Add<MedicalObject>(B.Obj("Medicine Box"), ("medicalObjectSO", medicalObjectSO));
        box.SetMedicalObjectParent(counterScript);

        // ---- UI ----
        GameObject canvas = B.Obj("Canvas");
        GameObject hud = B.Obj("HUD", canvas);
        TMP_Text day = B.Text("Day", hud, "");
        TMP_Text playerName = B.Text("PlayerName", hud, "");
        TMP_Text coins = B.Text("Coins", hud, "0");
        TMP_Text rp = B.Text("RP", hud, "0");
        TMP_Text clock = B.Text("Clock", hud, "07:00 AM");
        TMP_Text marker = B.Text("Marker", hud, "Once a Day");
        Button rewind = B.Button("Rewind", hud);
        TMP_Dropdown quality = B.Dropdown("QualityDropdown", hud, null, "Low", "Medium", "High");
        Button restart = B.Button("Restart", hud);
        Button home = B.Button("Home", hud);
        Button back = B.Button("Back", hud);

        // Interaction prompts: shown at start, hidden by the interactions' Start.
        GameObject inventoryPrompt = Prompt("InventoryPrompt", canvas);
        GameObject libraryPrompt = Prompt("LibraryPrompt", canvas);
        GameObject converterPrompt = Prompt("ConverterPrompt", canvas);
        GameObject managerPrompt = Prompt("ManagerPrompt", canvas);

        // Inventory, its description panel and its shared warnings.
        GameObject inventoryPanel = B.Obj("InventoryPanel", canvas);
        GameObject descriptionPanel = B.Obj("DescriptionPanel", inventoryPanel);
        Image descriptionImage = B.Image("DescriptionImage", descriptionPanel, B.Sprite("Empty"));
        TMP_Text descriptionName = B.Text("DescriptionName", descriptionPanel, "");
        TMP_Text descriptionText = B.Text("DescriptionText", descriptionPanel, "");
        TMP_Text fullWarning = B.Text("FullWarning", inventoryPanel, "Inventory is full!", active: false);
        TMP_Text lowCoins = B.Text("LowCoinsWarning", inventoryPanel, "Not enough coins!", active: false);
        GameObject shopPanel = B.Obj("ShopPanel", canvas, active: false);
        Sprite empty = B.Sprite("Empty");
        var slotUI = new SlotUI
        {
            descriptionImage = descriptionImage, descriptionName = descriptionName, descriptionText = descriptionText,
            shopPanel = shopPanel, coins = coins, fullWarning = fullWarning, lowCoins = lowCoins, empty = empty,
        };
        ItemSlot[] inventorySlots = new ItemSlot[6];
        Button drop = B.Button("Drop", inventoryPanel, () => { foreach (ItemSlot s in inventorySlots) s.DropItem(); }, active: false);
        Button delete = B.Button("Delete", inventoryPanel, () => { foreach (ItemSlot s in inventorySlots) s.DeleteItem(); }, active: false);
        for (int i = 0; i < inventorySlots.Length; i++)
            inventorySlots[i] = Slot("Slot" + (i + 1), inventoryPanel, slotUI, new[] { drop, delete });
        B.Add<InventoryManager>(inventoryPanel, ("InventoryPanel", inventoryPanel), ("itemSlot", inventorySlots));

        // Shop: one slot per medicine, bought by right click while the shop is open.
        foreach (var (name, cost, description) in Medicines)
        {
            Sprite sprite = B.Sprite(name);
            ItemSlot slot = Slot("Shop " + name, shopPanel, slotUI, new Button[0], sprite);
            B.Set(slot, ("itemName", name), ("itemSprite", sprite), ("itemDescription", description), ("costToBuy", cost));
            B.Text("Shop " + name + " Price", slot.gameObject, cost + " coins");
            B.Add<Item>(slot.gameObject, ("itemName", name), ("quantity", 1), ("sprite", sprite), ("itemDescription", description));
        }
        B.Button("Close Shop", shopPanel, () => shopPanel.SetActive(false));
        B.Button("Shop", hud, () => shopPanel.SetActive(true));

        // Customer panel (opened with E at the counter).
        GameObject customerPanel = B.Obj("CustomerPanel", canvas, active: false);
        TMP_Text dialogueText = B.Text("DialogueText", customerPanel, "");
        TMP_Text prescriptionText = B.Text("PrescriptionText", customerPanel, "");
        TMP_Text rxLabel = B.Text("RxLabel", customerPanel, "");
        Image prescriptionImage = B.Image("PrescriptionImage", customerPanel, active: false);
        Button showPrescription = B.Button("Prescription", customerPanel,
            () => prescriptionImage.gameObject.SetActive(!prescriptionImage.gameObject.activeSelf), active: false);
        GameObject orderPanel = B.Obj("OrderPanel", customerPanel, active: false);
        var orderSlots = Enumerable.Range(1, 3).Select(i => Slot("OrderSlot" + i, orderPanel, slotUI, new Button[0])).ToList();
        Button accept = B.Button("Accept", customerPanel, prescription.ShowNextDialogue);
        Button showOrder = B.Button("Show Order", customerPanel);
        Button giveOrder = B.Button("Give Order", customerPanel, prescription.CheckOrder, active: false);
        showOrder.onClick.AddListener(() =>
        {
            orderPanel.SetActive(true);
            showOrder.gameObject.SetActive(false);
            giveOrder.gameObject.SetActive(true);
        });
        B.Button("Reject", customerPanel, prescription.RejectOrder);
        B.Button("Close", customerPanel, inventoryInteraction.CloseCustomerPanel);
        TMP_Text wrongOrder = B.Text("WrongOrderText", customerPanel, "Wrong order!", active: false);
        var floatingCoins = B.Obj("FloatingCoins");
        floatingCoins.AddComponent<TextMeshProUGUI>().text = "+coins";
        Engine.MakePrefab(floatingCoins);
        GameObject rxImages = B.Obj("PrescriptionImages", canvas, active: false);
        Image Rx(string name) => B.Image("Rx " + name, rxImages, B.Sprite("Prescription " + name));

        // Converter panel.
        GameObject converterPanel = B.Obj("ConverterPanel", canvas, active: false);
        var coinInput = B.Input("CoinInput", converterPanel);
        TMP_Text rpPreview = B.Text("RPPreview", converterPanel, "0", active: false);
        TMP_Text converterLog = B.Text("ConverterLog", converterPanel, "", active: false);
        var converter = B.Add<Converter>(converterPanel, ("coinInputField", coinInput), ("rpAmountText", rpPreview),
            ("coinText", coins), ("rpText", rp), ("loggerResult", converterLog));
        B.Button("Convert", converterPanel, converter.CheckCoins);
        B.Button("Close Converter", converterPanel, converterInteraction.CloseCustomerPanel);

        // Library: the guide.
        GameObject guidePanel = B.Obj("GuidePanel", canvas, active: false);
        B.Text("GuideText", guidePanel, "Serve each customer: accept, show the order, put the medicines in, give the order.");
        B.Button("Close Guide", guidePanel, library.CloseCustomerPanel);

        // Manager: upgrade levels, completing the game, the ending credits.
        GameObject managerPanel = B.Obj("ManagerPanel", canvas, active: false);
        TMP_Text speedLvl = B.Text("SpeedLevel", managerPanel, "Level 0");
        TMP_Text speedCost = B.Text("SpeedCost", managerPanel, "");
        TMP_Text dashLvl = B.Text("DashLevel", managerPanel, "Locked");
        TMP_Text dashCost = B.Text("DashCost", managerPanel, "");
        TMP_Text staminaLvl = B.Text("StaminaLevel", managerPanel, "Level 0");
        TMP_Text staminaCost = B.Text("StaminaCost", managerPanel, "");
        TMP_Text coinLvl = B.Text("CoinLevel", managerPanel, "Level 0");
        TMP_Text coinCost = B.Text("CoinCost", managerPanel, "");
        GameObject shortRP = B.Text("ShortRP", managerPanel, "You need 1,000 RP to complete the game", active: false).gameObject;
        GameObject credits = B.Obj("EndingCredits", managerPanel, active: false);
        B.Add<Thanks>(credits, ("DayText", B.Text("ThanksDay", credits, "")), ("usernameText", B.Text("ThanksName", credits, "")));
        var completeGame = B.Add<CompleteGame>(managerPanel, ("rpText", rp), ("shortRP", shortRP), ("EndingCredit", credits));
        B.Button("Complete Game", managerPanel, completeGame.CheckRPCurrency);
        B.Button("Close Manager", managerPanel, managerInteraction.CloseCustomerPanel);

        // The 5 second countdown before the clock starts.
        GameObject countdownPanel = B.Obj("CountdownPanel", canvas);
        B.Add<CountdownTimer>(countdownPanel, ("CountdownPanel", countdownPanel),
            ("CountdownTime", B.Text("CountdownText", countdownPanel, "5")));

        // The day summary, opened at 19:00.
        GameObject summary = B.Obj("DaySummaryPanel", canvas, active: false);
        var endOfDay = B.Add<EndOfDay>(summary, ("coins", coins), ("reputations", rp),
            ("dayCompleted", B.Text("DayCompleted", summary, "")), ("coinProfitText", B.Text("CoinsEarned", summary, "")),
            ("reputationProfitText", B.Text("RPEarned", summary, "")),
            ("completedOrderText", B.Text("OrdersDelivered", summary, "")), ("failedOrderText", B.Text("OrdersFailed", summary, "")));
        Button nextDay = B.Button("Next Day", summary, endOfDay.NextDay);
        Button restartDay = B.Button("Restart Day", summary);

        GameObject transition = B.Obj("GameSceneTransition", canvas);
        B.Add<GameSceneTransition>(transition, ("animator", transition.AddComponent<Animator>()),
            ("endDayButton", nextDay), ("restartButton", restart), ("restartButtonEndofDay", restartDay),
            ("homeButton", home), ("BackButton", back));

        B.Add<DisplayUsername>(B.Obj("DisplayUsername", canvas), ("playerDay", day), ("playerName", playerName),
            ("playerCoins", coins), ("playerReps", rp), ("speedLvl", speedLvl), ("speedLvlcost", speedCost),
            ("dashLvl", dashLvl), ("dashLvlcost", dashCost), ("staminaLvl", staminaLvl), ("staminaLvlcost", staminaCost),
            ("coinUpgradeLvl", coinLvl), ("coinUpgradeBuy", coinCost), ("qualityDropdown", quality), ("characters", characters));

        B.Add<TimeController>(B.Obj("TimeController", canvas), ("startHour", 7f), ("timeText", clock), ("sunLight", sun),
            ("sunriseHour", 6f), ("sunsetHour", 18f), ("dayAmbientLight", new Color(0.8f, 0.8f, 0.8f)),
            ("nightAmbientLight", new Color(0.1f, 0.1f, 0.25f)), ("lightChangeCurve", AnimationCurve.Linear(-1, 0, 1, 1)),
            ("maxSunLightIntensity", 1f), ("moonLight", moon), ("maxMoonLightIntensity", 0.5f), ("coins", coins),
            ("marker", marker), ("DaySummaryPanel", summary), ("CountdownPanel", countdownPanel), ("myButton", rewind));

        // ---- The player's scripts, wired to the UI ----
        B.Set(inventoryInteraction, ("interactableLayer", (LayerMask)(1 << CounterLayer)), ("customerPanel", customerPanel),
            ("interactionPrompt", inventoryPrompt), ("SeedDialogue", accept));
        B.Set(library, ("interactableLayer", (LayerMask)(1 << LibraryLayer)), ("GuidePanel", guidePanel), ("interactionPrompt", libraryPrompt));
        B.Set(converterInteraction, ("interactableLayer", (LayerMask)(1 << ConverterLayer)), ("ConverterPanel", converterPanel),
            ("interactionPrompt", converterPrompt));
        B.Set(managerInteraction, ("interactableLayer", (LayerMask)(1 << ManagerLayer)), ("ManagerPanel", managerPanel),
            ("interactionPrompt", managerPrompt));
        // The order is checked against the order slots and then the inventory slots, so medicines
        // bought into the inventory can be given.
        var checkedSlots = orderSlots.Concat(inventorySlots).Select(s => s.gameObject).ToList();
        B.Set(prescription, ("itemSlots", checkedSlots), ("dialogueTextUI", dialogueText), ("prescriptionUI", prescriptionText),
            ("rxUI", rxLabel), ("prescriptionCheck", prescriptionImage), ("showPrescription", showPrescription),
            ("showOrderPanel", orderPanel), ("customerInteractionPanel", customerPanel), ("showOrderButton", showOrder),
            ("giveOrderButton", giveOrder), ("acceptOrderButton", accept), ("wrongOrderText", wrongOrder),
            ("coinText", coins), ("floatingTextCoins", floatingCoins));
        prescription.dialogueDataList = new List<DialogueData>
        {
            new DialogueData
            {
                dialogueText = "I have a headache and a slight fever. Something for the pain, please.",
                prescriptionDetails = "Paracetamol 500 mg, one box", rxLabel = "No Prescription Needed",
                image = Rx("Paracetamol"), medicineNameNeeded = "Paracetamol", quantityNeeded = 1, coinToReward = 50,
            },
            new DialogueData
            {
                dialogueText = "My doctor gave me this prescription for an infection.",
                prescriptionDetails = "Amoxicillin 500 mg, two boxes", rxLabel = "Prescription Needed",
                image = Rx("Amoxicillin"), medicineNameNeeded = "Amoxicillin, Amoxicillin", quantityNeeded = 2, coinToReward = 120,
            },
            new DialogueData
            {
                dialogueText = "My joints ache and my allergies are back. Here is what the doctor wrote.",
                prescriptionDetails = "Ibuprofen 400 mg, one box; Cetirizine 10 mg, one box", rxLabel = "Prescription Needed",
                image = Rx("Ibuprofen and Cetirizine"), medicineNameNeeded = "Ibuprofen, Cetirizine", quantityNeeded = 2, coinToReward = 90,
            },
        };
    }

    private sealed class SlotUI
    {
        public Image descriptionImage;
        public TMP_Text descriptionName, descriptionText, coins, fullWarning, lowCoins;
        public GameObject shopPanel;
        public Sprite empty;
    }

    /// <summary>An ItemSlot with its image, quantity text and selection shader, wired to the shared UI.</summary>
    private static ItemSlot Slot(string name, GameObject parent, SlotUI ui, Button[] dropButtons, Sprite sprite = null)
    {
        GameObject go = B.Obj(name, parent);
        Image image = B.Image(name + " Image", go, sprite ?? ui.empty);
        TMP_Text quantity = B.Text(name + " Quantity", go, "");
        quantity.enabled = false;
        GameObject selected = B.Obj(name + " Selected", go, active: false);
        return B.Add<ItemSlot>(go, ("maxNumberOfItems", 5), ("emptySprite", ui.empty), ("quantityText", quantity),
            ("itemImage", image), ("DropButton", dropButtons), ("itemDescriptionImage", ui.descriptionImage),
            ("itemDescriptionNameText", ui.descriptionName), ("itemDescriptionText", ui.descriptionText),
            ("selectedShader", selected), ("shopPanel", ui.shopPanel), ("coins", ui.coins),
            ("fullCapacity", ui.fullWarning), ("LowCoins", ui.lowCoins));
    }

    /// <summary>A station: a world object with a collider on its own layer.</summary>
    private static GameObject Station(string name, Vector3 position, int layer)
    {
        GameObject go = B.Obj(name, position);
        go.layer = layer;
        go.AddComponent<Collider>();
        return go;
    }

    /// <summary>An interaction prompt: active, with the text child the interaction finds.</summary>
    private static GameObject Prompt(string name, GameObject canvas)
    {
        GameObject prompt = B.Obj(name, canvas);
        B.Text(name + "Text", prompt, "");
        return prompt;
    }

    /// <summary>A customer prefab: it walks (CustomerMovement) and shows its patience timer.</summary>
    private static GameObject Customer(string name)
    {
        GameObject customer = B.Obj(name);
        customer.AddComponent<CustomerMovement>();
        GameObject timer = B.Obj(name + " Timer", customer);
        B.Add<CircularTimer>(timer, ("timerText", B.Text(name + " TimerText", timer, "61")));
        return Engine.MakePrefab(customer);
    }
}
