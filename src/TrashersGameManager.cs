using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game manager: the game state, scene loading and the level order, the save data (unlocks,
/// trophies, best times, volumes, purchases, achievements), the level's timer, waste meter and
/// enemy count, and the hand-offs to combat and the sorting game. Made on first use and kept
/// across scene loads.
/// </summary>
public class TrashersGameManager : MonoBehaviour
{
    /// <summary>
    /// The eight states the HUD tells apart, and the older names other scripts use for them.
    /// </summary>
    public enum GameState
    {
        Exploring, Pause, Cutscene, Combat, TrashCollection, Goal, LoadingScreen, GameOver,
        INGAME = Exploring, exploring = Exploring, GameOn = Exploring,
        INCOMBAT = Combat, INSORTINGGAME = TrashCollection, MODALDIALOG = Cutscene,
        Paused = Pause, GameFinished = Goal
    }

    public enum Cheevos
    {
        HuntedLateNight, EarlyBird, CollectorOne, CollectorTwo, CollectorThree, CollectorFour,
        BossOne, BossTwo, BossThree,
        EnemiesDefeatedFive, EnemiesDefeatedTwentyFive, EnemiesDefeatedFifty, EnemiesDefeatedOneHundred,
        SortingMasterFive, SortingMasterTen, SortingMasterTwentyFive, SortingMasterFifty
    }

    /// <summary>Play order; a level's save slot is world_place in this order (s3 is 1_2, s2 is 1_3).</summary>
    public static readonly string[] LevelOrder = { "s1", "s3", "s2", "u1", "u3", "u2", "f1", "f3", "f2" };
    /// <summary>The scene after the last level.</summary>
    public const string EndComicLevel = "EndComicStrip";
    public const string World2Product = "rghtrasherslevel2";
    public const string World3Product = "rghtrasherslevel3";

    static TrashersGameManager instance;
    public static TrashersGameManager Instance
    {
        get
        {
            if (!instance)
            {
                GameObject go = new GameObject("TrashersGameManager");
                DontDestroyOnLoad(go);
                instance = (TrashersGameManager)go.AddComponent(typeof(TrashersGameManager));
                CurrentGameState = GameState.LoadingScreen;
                currentLevelTimer = 0f;
            }
            return instance;
        }
    }

    public static GameState CurrentGameState;
    /// <summary>Seconds played in the current level; a battle's time bonus is taken off it.</summary>
    public static float currentLevelTimer;
    public GameState PrevGameState { get; private set; }
    public float AchievementNotificationDuration = 3f;

    private GameState stateBeforePause;
    private bool modalActive;
    private GameObject inGameGUI;
    private bool latched;
    private float speedBoost;

    private int worldNumber, levelNumber, collectToBattle, numEnemiesToDefeat;
    private string worldName, levelDisplayName, levelFileName;
    private float bronzeTime, silverTime, goldTime;
    private bool levelHasBoss;
    private GameObject bossEncounter;
    private int maxTrash, gameOverTrash, midPointTrash, trashLeft, precollected, trashCollectedCount, enemiesDefeated;

    private GameObject activeTrashGame;
    private Camera combatReturnCamera, combatCamera;
    private GameObject encounteredPatrol;
    private bool encounteredBoss;
    private Cheevos currentCheevo;

    static TrashersGameManager()
    {
        IABAndroid.purchaseSucceededEvent += OnPurchased;
    }

    private static void OnPurchased(string productId)
    {
        if (productId == World2Product || productId == World3Product)
        {
            PlayerPrefs.SetInt("Purchased_" + productId, 1);
            PlayerPrefs.Save();
        }
    }

    void Update()
    {
        // The clock runs while the level is played, not while paused, in a dialog or at the end.
        if (isGameState(GameState.Exploring) || isGameState(GameState.Combat) || isGameState(GameState.TrashCollection))
        {
            currentLevelTimer += Time.deltaTime;
        }
        if (speedBoost > 0f && !isGameState(GameState.Pause))
        {
            speedBoost = Mathf.Max(0f, speedBoost - Time.deltaTime);
        }
    }

    // ---- Game state ----

    public void ChangeGameState(GameState newState)
    {
        PrevGameState = CurrentGameState;
        CurrentGameState = newState;
        if (inGameGUI)
        {
            inGameGUI.GetComponent<InGameGUI>().GameStateChanged();
        }
        if (newState == GameState.Goal || newState == GameState.GameOver)
        {
            GameObject player = GameObject.FindWithTag("Player");
            if (player)
            {
                player.SendMessage("OnEndGame", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public bool isGameState(GameState state)
    {
        return CurrentGameState == state;
    }

    public bool isPaused()
    {
        return CurrentGameState == GameState.Pause;
    }

    public void Pause()
    {
        if (isPaused())
        {
            return;
        }
        stateBeforePause = CurrentGameState;
        ChangeGameState(GameState.Pause);
    }

    public void Unpause()
    {
        if (isPaused())
        {
            ChangeGameState(stateBeforePause);
        }
    }

    public bool isModalActive()
    {
        return modalActive;
    }

    public void ModalDialogCapture()
    {
        modalActive = true;
    }

    public void ModalDialogRelease()
    {
        modalActive = false;
    }

    public void RegisterInGameGUI(GameObject gui)
    {
        inGameGUI = gui;
    }

    // ---- Scenes and the level order ----

    public void LevelLoad(string level)
    {
        modalActive = false;
        ChangeGameState(GameState.LoadingScreen);
        Application.LoadLevel(level);
    }

    public void QuitToMainMenu()
    {
        LevelLoad("mainmenu");
    }

    public string getCurrentLevel()
    {
        return Application.loadedLevelName;
    }

    public string nextLevel()
    {
        int i = Array.IndexOf(LevelOrder, Application.loadedLevelName);
        return i >= 0 && i + 1 < LevelOrder.Length ? LevelOrder[i + 1] : EndComicLevel;
    }

    // ---- Save data ----

    static string Slot(string level)
    {
        int i = Array.IndexOf(LevelOrder, level);
        return i < 0 ? null : (i / 3 + 1) + "_" + (i % 3 + 1);
    }

    static bool Unlocked(string level)
    {
        return PlayerPrefs.GetInt("Unlock_" + Slot(level)) == 1;
    }

    public void LevelCompleteSave(string level, float time, int rating)
    {
        string slot = Slot(level);
        if (slot == null)
        {
            return;
        }
        float bestTime = PlayerPrefs.GetFloat("Time_" + slot);
        if (bestTime <= 0f || time < bestTime)
        {
            PlayerPrefs.SetFloat("Time_" + slot, time);
        }
        // Trophy codes: 1 gold, 2 silver, 3 bronze, 0 none; a lower code is a better trophy.
        int trophy = PlayerPrefs.GetInt("Trophy_" + slot);
        if (rating != 0 && (trophy == 0 || rating < trophy))
        {
            PlayerPrefs.SetInt("Trophy_" + slot, rating);
        }
        string next = nextLevelAfter(level);
        if (next != null)
        {
            PlayerPrefs.SetInt("Unlock_" + Slot(next), 1);
        }
        PlayerPrefs.Save();
    }

    static string nextLevelAfter(string level)
    {
        int i = Array.IndexOf(LevelOrder, level);
        return i + 1 < LevelOrder.Length ? LevelOrder[i + 1] : null;
    }

    /// <summary>Wipes unlocks, trophies and best times; volumes, purchases and achievements stay.</summary>
    public void ResetProfile()
    {
        foreach (string level in LevelOrder)
        {
            string slot = Slot(level);
            PlayerPrefs.DeleteKey("Unlock_" + slot);
            PlayerPrefs.DeleteKey("Trophy_" + slot);
            PlayerPrefs.DeleteKey("Time_" + slot);
        }
        PlayerPrefs.Save();
    }

    public bool isGamePurchased_1() { return PlayerPrefs.GetInt("Purchased_" + World2Product) == 1; }
    public bool isGamePurchased_2() { return PlayerPrefs.GetInt("Purchased_" + World3Product) == 1; }

    public bool getLevelS1Unlock() { return true; }
    public bool getLevelS2Unlock() { return Unlocked("s2"); }
    public bool getLevelS3Unlock() { return Unlocked("s3"); }
    public bool getLevelU2Unlock() { return Unlocked("u2"); }
    public bool getLevelU3Unlock() { return Unlocked("u3"); }
    public bool getLevelF2Unlock() { return Unlocked("f2"); }
    public bool getLevelF3Unlock() { return Unlocked("f3"); }

    static int Trophy(string slot) { return PlayerPrefs.GetInt("Trophy_" + slot); }
    static float BestTime(string slot) { return PlayerPrefs.GetFloat("Time_" + slot); }
    public int getSavedLevel_1_1_Trophy() { return Trophy("1_1"); }
    public int getSavedLevel_1_2_Trophy() { return Trophy("1_2"); }
    public int getSavedLevel_1_3_Trophy() { return Trophy("1_3"); }
    public int getSavedLevel_2_1_Trophy() { return Trophy("2_1"); }
    public int getSavedLevel_2_2_Trophy() { return Trophy("2_2"); }
    public int getSavedLevel_2_3_Trophy() { return Trophy("2_3"); }
    public int getSavedLevel_3_1_Trophy() { return Trophy("3_1"); }
    public int getSavedLevel_3_2_Trophy() { return Trophy("3_2"); }
    public int getSavedLevel_3_3_Trophy() { return Trophy("3_3"); }
    public float getSavedLevel_1_1_Time() { return BestTime("1_1"); }
    public float getSavedLevel_1_2_Time() { return BestTime("1_2"); }
    public float getSavedLevel_1_3_Time() { return BestTime("1_3"); }
    public float getSavedLevel_2_1_Time() { return BestTime("2_1"); }
    public float getSavedLevel_2_2_Time() { return BestTime("2_2"); }
    public float getSavedLevel_2_3_Time() { return BestTime("2_3"); }
    public float getSavedLevel_3_1_Time() { return BestTime("3_1"); }
    public float getSavedLevel_3_2_Time() { return BestTime("3_2"); }
    public float getSavedLevel_3_3_Time() { return BestTime("3_3"); }

    // ---- Volumes (0..1), saved as they change ----

    public float getMusicVol_2() { return PlayerPrefs.GetFloat("MusicVol", 1f); }
    public float getSoundVol_2() { return PlayerPrefs.GetFloat("SoundVol", 1f); }
    public float getSoundVol() { return getSoundVol_2(); }

    public void setMusicVol(float volume) { SaveVolume("MusicVol", volume); }
    public void setSoundVol(float volume) { SaveVolume("SoundVol", volume); }

    static void SaveVolume(string key, float volume)
    {
        // Called every frame while a volume slider is up; the file is written only on a change.
        if (PlayerPrefs.GetFloat(key, 1f) != volume)
        {
            PlayerPrefs.SetFloat(key, volume);
            PlayerPrefs.Save();
        }
    }

    // ---- Level data, timer and medals ----

    public void UpdateLevelData(int world, int level, string worldName, string displayName, string fileName,
        int collectToBattle, int numEnemiesToDefeat, List<GameObject> precollectedTrash)
    {
        worldNumber = world;
        levelNumber = level;
        this.worldName = worldName;
        levelDisplayName = displayName;
        levelFileName = fileName;
        this.collectToBattle = collectToBattle;
        this.numEnemiesToDefeat = numEnemiesToDefeat;
        precollected = precollectedTrash.Count;
        trashCollectedCount = 0;
        enemiesDefeated = 0;
        speedBoost = 0f;
        currentLevelTimer = 0f;
        modalActive = false;
        latched = false;
        activeTrashGame = null;
        encounteredPatrol = null;
        combatReturnCamera = null;
        // A level starts being explored, however it was loaded.
        ChangeGameState(GameState.Exploring);
    }

    public void UpdateLevelTimes(float bronze, float silver, float gold)
    {
        bronzeTime = bronze;
        silverTime = silver;
        goldTime = gold;
    }

    public void LevelHasBoss(bool hasBoss) { levelHasBoss = hasBoss; }
    public void UpdateBossEncounter(GameObject boss) { bossEncounter = boss; }

    public float getCurrentLevelTimer() { return currentLevelTimer; }
    public float getBronzeTime() { return bronzeTime; }
    public float getSilverTime() { return silverTime; }
    public float getGoldTime() { return goldTime; }

    // ---- Waste meter ----
    // The waste is the trash lying in the level, counted in pellets. It starts at the pellets not
    // already collected; the truck takes one off per pellet and the sorting game its garbage
    // value. An enemy that puts a pellet back dumps its own load with it, two in all, so enemies
    // can push the waste past every pellet there is. The needle's midpoint is the level's
    // multiplier of the pellets (half by default) and the game ends past the pellets plus that
    // share again, so a level never starts in game over.

    public void SetMeterData(int maxTrash, int numEnemiesToDefeat, float levelTrashMultiplier)
    {
        this.maxTrash = maxTrash;
        this.numEnemiesToDefeat = numEnemiesToDefeat;
        trashLeft = maxTrash - precollected;
        midPointTrash = Mathf.RoundToInt(maxTrash * levelTrashMultiplier);
        gameOverTrash = maxTrash + midPointTrash;
    }

    public void trashCollected(GameObject pellet, int value)
    {
        trashLeft = Mathf.Max(0, trashLeft - 1);
        trashCollectedCount++;
    }

    public void trashReplaced(GameObject pellet)
    {
        trashLeft += 2;
    }

    /// <summary>A hit truck spills a pellet's worth of trash.</summary>
    public void GotHit(GameObject truck)
    {
        trashLeft++;
    }

    public int GetMaxTrash() { return maxTrash; }
    public int GetGameOverTrash() { return gameOverTrash; }
    public int GetMidPointTrash() { return midPointTrash; }
    public int GetTrashLeftInLevel() { return trashLeft; }
    /// <summary>Battles open once the truck has collected the level's collectToBattle pellets.</summary>
    public bool GetCanFight() { return trashCollectedCount >= collectToBattle; }
    public int GetCurrentLevelEnemiesDefeated() { return enemiesDefeated; }
    public int getEnemiesLeft() { return numEnemiesToDefeat - enemiesDefeated; }

    // ---- Speed boost: seconds left ----

    public float getSpeedBoost() { return speedBoost; }
    public void setSpeedBoost(float seconds) { speedBoost = seconds; }

    // ---- Combat ----

    /// <summary>Turn-based combat: the arena's camera takes over from the one given back at the end.</summary>
    public void initCombat(GameObject arena, Camera combatCamera, Camera returnToCamera)
    {
        this.combatCamera = combatCamera;
        combatReturnCamera = returnToCamera;
        encounteredPatrol = null;
        if (returnToCamera) returnToCamera.gameObject.active = false;
        if (combatCamera) combatCamera.gameObject.active = true;
    }

    /// <summary>
    /// The truck touched a roaming enemy: the arena battle starts, once, from exploring, when
    /// battles are open; before that the touch is a hit on the truck.
    /// </summary>
    public void patrolEnemyEncountered(GameObject combatArena, GameObject enemyPrefab, GameObject player, bool enemyStunned, bool isBoss)
    {
        if (!isGameState(GameState.Exploring))
        {
            return;
        }
        if (!GetCanFight())
        {
            player.SendMessage("CheckHit");
            return;
        }
        encounteredPatrol = null;
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            foreach (PatrolEnemyTrigger trigger in enemy.GetComponentsInChildren(typeof(PatrolEnemyTrigger)))
            {
                if (trigger.spawnEnemy == enemyPrefab) encounteredPatrol = enemy;
            }
        }
        encounteredBoss = isBoss;
        TapControl truck = player.GetComponent<TapControl>();
        if (truck) truck.StopMovement();
        // The patrol trigger keeps its monster switched off in the level; the arena's copy of it
        // must be live.
        enemyPrefab.SetActiveRecursively(true);
        CombatManager combat = combatArena.GetComponent<CombatManager>();
        combat.setPreemptiveStrike(enemyStunned);
        combat.SetupCombat(enemyPrefab);
        ChangeGameState(GameState.Combat);
    }

    /// <summary>
    /// Back to exploring with the main camera. A victory counts the enemy, removes the roaming
    /// enemy and gives the speed boost; a defeat costs nothing but the time, and the enemy stays.
    /// </summary>
    public void combatFinished(bool playerDied)
    {
        if (combatReturnCamera)
        {
            combatReturnCamera.gameObject.active = true;
            if (combatCamera) combatCamera.gameObject.active = false;
            combatReturnCamera = null;
        }
        ChangeGameState(GameState.Exploring);
        if (playerDied)
        {
            encounteredBoss = false;
            return;
        }
        enemiesDefeated++;
        setSpeedBoost(10f);
        if (encounteredPatrol)
        {
            Destroy(encounteredPatrol);
            encounteredPatrol = null;
        }
        CountTowards("EnemiesDefeated", (5, Cheevos.EnemiesDefeatedFive), (25, Cheevos.EnemiesDefeatedTwentyFive),
            (50, Cheevos.EnemiesDefeatedFifty), (100, Cheevos.EnemiesDefeatedOneHundred));
        if (encounteredBoss)
        {
            encounteredBoss = false;
            if (worldNumber == 1) Award(Cheevos.BossOne);
            if (worldNumber == 2) Award(Cheevos.BossTwo);
            if (worldNumber == 3) Award(Cheevos.BossThree);
        }
    }

    // ---- Sorting game ----

    public void RegTrashCollection(GameObject site) { activeTrashGame = site; }
    public GameObject getActiveTrashGame() { return activeTrashGame; }

    public void SortingGameComplete(int garbageValue)
    {
        trashLeft = Mathf.Max(0, trashLeft - garbageValue);
        CountTowards("SortingWins", (5, Cheevos.SortingMasterFive), (10, Cheevos.SortingMasterTen),
            (25, Cheevos.SortingMasterTwentyFive), (50, Cheevos.SortingMasterFifty));
    }

    // Legacy drag latch of the old sorting prototype: one piece held at a time.
    public void LatchTrash() { latched = true; }
    public void UnlatchTrash() { latched = false; }
    public bool isLatched() { return latched; }

    // ---- Achievements ----

    public static bool isAchievementEarned(Cheevos cheevo) { return PlayerPrefs.GetInt("Cheevo_" + cheevo) == 1; }

    /// <summary>"SortingMasterFive" reads "Sorting Master Five".</summary>
    public static string AchievementName(Cheevos cheevo)
    {
        return string.Concat(cheevo.ToString().Select((c, i) => i > 0 && char.IsUpper(c) ? " " + c : c.ToString()));
    }

    /// <summary>Adds one to a saved count and awards the achievement of the tier it reaches.</summary>
    private void CountTowards(string key, params (int count, Cheevos cheevo)[] tiers)
    {
        int total = PlayerPrefs.GetInt(key) + 1;
        PlayerPrefs.SetInt(key, total);
        PlayerPrefs.Save();
        foreach (var tier in tiers)
        {
            if (total == tier.count) Award(tier.cheevo);
        }
    }

    private void Award(Cheevos cheevo)
    {
        if (isAchievementEarned(cheevo))
        {
            return;
        }
        PlayerPrefs.SetInt("Cheevo_" + cheevo, 1);
        PlayerPrefs.Save();
        currentCheevo = cheevo;
        if (inGameGUI)
        {
            inGameGUI.GetComponent<InGameGUI>().AchievementReceived();
        }
    }

    public Cheevos getCurrentCheevo() { return currentCheevo; }
    public string getCurrentAchievementName() { return AchievementName(currentCheevo); }

    /// <summary>Opens the achievements dashboard with what this player has earned.</summary>
    public static void BringInOpenFeint(bool fromSecondButton)
    {
        OpenFeintDashboard.ShowAchievements(Enum.GetValues(typeof(Cheevos)).Cast<Cheevos>()
            .Select(c => (AchievementName(c), isAchievementEarned(c))));
    }
}
