/*
 * Exposes debug controls as public properties and methods, grouped by category, so SRDebugger's
 * options panel can show and drive them. Properties relay each edit to an in-game or out-of-game
 * command object, and methods trigger actions on those objects. OnStartup runs before the first
 * scene loads, creates the single Current instance and registers it with SRDebugger's options
 * registry. The two command objects are injected later through their setter methods. Until then,
 * getters return type defaults and setters and actions do nothing, because every access goes
 * through a null-conditional operator.
 */
using System;
using System.ComponentModel;
using Gardador;
using Gardador.SBW;
using SRDebugger;
using SRDebugger.Internal;
using SRF;
using SRF.Service;
using UnityEngine;
using UnityEngine.Scripting;
using Object = System.Object;

/// The single most important class of options!
/// This class contains all our debug options, and is what the options are based off
[Preserve]
public class SROptions : INotifyPropertyChanged
{
    // field
    OutgameDebugCommand outgameDebugCommand;
    /// <summary>
    /// Both command references start as null and are filled only by the two setter methods below.
    /// Members read the stage, score, combo, player, mission and enemy values from
    /// ingameDebugCommand. Progress, coin, unlock, time and HiddenTom members use
    /// outgameDebugCommand.
    /// </summary>
    IngameDebugCommand ingameDebugCommand;

    /// <summary>
    /// Calling this again replaces the previous reference. Passing null turns the out-of-game
    /// members back into no-ops that return defaults.
    /// </summary>
    public void SetOutgameDebugCommandInstance(OutgameDebugCommand debugCommand)
    {
        outgameDebugCommand = debugCommand;
    }
    public void SetIngameDebugCommandInstance(IngameDebugCommand debugCommand)
    {
        ingameDebugCommand = debugCommand;
    }
    
    /// <summary>
    /// Inside SROptions, the short name [DisplayName] resolves to this nested type instead of the
    /// System.ComponentModel one. Because it derives from that attribute, reflection that asks for
    /// the base attribute type still finds it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class DisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        public DisplayNameAttribute(string displayName) : base(displayName)
        {
        }
    }

    /// <summary>
    /// Same pattern as DisplayNameAttribute. It only forwards the priority to SRDebugger's
    /// SortAttribute, so [Sort] written in this class resolves here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class SortAttribute : SRDebugger.SortAttribute
    {
        public SortAttribute(int priority) : base(priority)
        {
        }
    }

    /// <summary>
    /// Restricted to properties, so an increment can be attached only to values and not to action
    /// methods.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : SRDebugger.IncrementAttribute
    {
        public IncrementAttribute(double increment) : base(increment)
        {
        }
    }

    /// <summary>
    /// Forwards min and max to SRDebugger's attribute. StageRemainTime, for example, is limited to
    /// 0..3600 with a step of 5.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : SRDebugger.NumberRangeAttribute
    {
        public NumberRangeAttribute(double min, double max) : base(min, max)
        {
        }
    }

    /// <summary>
    /// These strings are passed to [Category] on each member, and members that share a string are
    /// grouped together. They are const so they can appear as attribute arguments.
    /// </summary>
    public const string CategoryStage = "Stage";
    public const string CategoryPortal = "Portal";
    public const string CategoryScore = "Score";
    public const string CategoryCombo = "Combo";
    public const string CategoryBall = "Ball";
    public const string CategoryPlayer = "Player";
    public const string CategoryMission = "Mission";
    public const string CategoryCoin = "Coin";
    public const string CategoryProgress = "Progress";
    public const string CategoryEnemy = "Enemy";
    public const string CategoryTime = "Time";
    public const string CategoryHiddenTom = "HiddenTom";
    public const string CategoryUnlockAll = "UnlockAll";
    public const string CategoryUnlockAbility = "UnlockAbility";
    public const string CategoryUnlockEquipment = "UnlockEquipment";
    public const string CategoryUnlockTreasure = "UnlockTreasure";
    public const string CategoryUnlockPicture = "UnlockPicture";
    public const string CategoryUnlockSound = "UnlockSound";
    public const string CategoryUnlockMovie = "UnlockMovie";
    public const string CategoryUnlockTutorial = "UnlockTutorial";
    /// <summary>
    /// These two are private, unlike the other categories, so only this class can refer to them.
    /// </summary>
    private const string CategoryBuildInformation = "BuildInformation";
    private const string CategoryAdvertisement = "Ad";
    
    
    #region Static Properties
        
    /// Static instance of options, for ease of access
    public static SROptions Current { get { return _current; } }
    
    #endregion
    
    #region Properties

    // Stage

    [System.ComponentModel.Category(CategoryStage)]
    [NumberRange(0, 60 * 60)] [Increment(5)]
    public float StageRemainTime
    {
        // Returns 0 while no in-game command object is set, so the panel can still display the
        // field.
        get => ingameDebugCommand?.StageRemainTimeValue ?? 0;
        set
        {
            // Only forwards the value through SetStageRemainTimeValue. The SetStageRemainTime
            // button below calls a different command method.
            ingameDebugCommand?.SetStageRemainTimeValue(value);
        }
    }
    
    [Category(CategoryStage)]
    public void SetStageRemainTime()
    {
        ingameDebugCommand?.SetStageRemainTime();
    }
    
    [Category(CategoryStage)]
    public IngameDebugCommand.FieldItemID SpawnItem
    {
        // With no command object, this returns default, which is the enum member whose underlying
        // value is 0.
        get => ingameDebugCommand?.SpawnItem ?? default;
        set
        {
            // Stores the chosen item. ExecuteSpawnItem is a separate call on the command object.
            ingameDebugCommand?.SetSpawnItem(value);
        }
    }
    
    [Category(CategoryStage)]
    public void ExecuteSpawnItem()
    {
        ingameDebugCommand?.ExecuteSpawnItem();
    }
    
    [Category(CategoryStage)]
    public void ForceStageClear()
    {
        ingameDebugCommand?.ForceStageClear();
    }

    // Portal

    [Category(CategoryPortal)]
    public void UnlockAreaPortals()
    {
        ingameDebugCommand?.UnlockAreaPortals();
    }
    
    [Category(CategoryPortal)]
    public void BootAreaPortals()
    {
        ingameDebugCommand?.BootAreaPortals();
    }

    [Category(CategoryPortal)]
    public void WarpToEachPortal()
    {
        ingameDebugCommand?.WarpToEachPortal();
    }

    // Score

    [Category(CategoryScore)]
    [NumberRange(0, 3)] [Increment(1)]
    public int AddScoreTargetPlayer
    {
        // The panel limits this to 0..3 in steps of 1. The number is forwarded unchanged to
        // SetAddScoreTargetPlayer.
        get => ingameDebugCommand?.AddScoreTargetPlayer ?? 0;
        set
        {
            ingameDebugCommand?.SetAddScoreTargetPlayer(value);
        }
    }
    
    /// <summary>
    /// Range 0..99999999 with steps of 10000 keeps the value inside int. AddScore then calls the
    /// command object without passing this value.
    /// </summary>
    [Category(CategoryScore)]
    [NumberRange(0, 99999999)] [Increment(10000)]
    public int AddScoreValue
    {
        get => ingameDebugCommand?.AddScoreValue ?? 0;
        set
        {
            ingameDebugCommand?.SetAddScoreValue(value);
        }
    }
    
    [Category(CategoryScore)]
    public void AddScore()
    {
        ingameDebugCommand?.AddScore();
    }

    // Combo

    [Category(CategoryCombo)]
    public int ComboValue
    {
        get => ingameDebugCommand?.ComboValue ?? 0;
        set
        {
            // Assigning goes through ForceSetComboValue. The getter reads ComboValue back from the
            // same object.
            ingameDebugCommand?.ForceSetComboValue(value);
        }
    }
    
    [Category(CategoryCombo)]
    public void SetCombo()
    {
        ingameDebugCommand?.ForceSetCombo();
    }

    // Player

    [Category(CategoryPlayer)]
    public void PlayersSuicide()
    {
        ingameDebugCommand?.ExecutePlayersSuicide();
    }
    
    [Category(CategoryPlayer)]
    public bool IsPlayerInvincible
    {
        // Falls back to false when no in-game command object is set, so the toggle shows as off.
        get => ingameDebugCommand?.IsPlayerInvincible ?? false;
        set
        {
            ingameDebugCommand?.SetIsPlayerInvincible(value);
        }
    }

    [Category(CategoryPlayer)]
    public float KickPower
    {
        get => ingameDebugCommand?.KickPower ?? 0;
        set
        {
            ingameDebugCommand?.SetKickPower(value);
        }
    }

    // Ice

    [Category(CategoryPlayer)]
    public int IceBulletMax
    {
        // The property name differs from the command member it maps to: IceBulletMax reads
        // IceBulletMaxAmount.
        get => ingameDebugCommand?.IceBulletMaxAmount ?? 0;
        set
        {
            ingameDebugCommand?.SetIceBulletMaxAmount(value);
        }
    }
    
    [Category(CategoryPlayer)]
    public float IceBulletRechargeInterval
    {
        get => ingameDebugCommand?.IceBulletRechargeInterval ?? 0;
        set
        {
            ingameDebugCommand?.SetIceBulletRechargeInterval(value);
        }
    }

    // Mission
    [Category(CategoryMission)]
    public bool IsDebugMissionSuccess
    {
        get => ingameDebugCommand?.IsDebugMissionSuccess ?? false;
        set
        {
            ingameDebugCommand?.SetIsDebugMissionSuccess(value);
        }
    }

    // Progress

    [Category(CategoryProgress)]
    public int DebugWorldProgress
    {
        // World and stage progress are only stored by these setters. Nothing is applied until one
        // of the ApplyDebugProgress buttons is pressed.
        get => outgameDebugCommand?.DebugWorldProgressValue ?? 0;
        set
        {
            outgameDebugCommand?.SetDebugWorldProgressValue(value);
        }
    }

    [Category(CategoryProgress)]
    public int DebugStageProgress
    {
        get => outgameDebugCommand?.DebugStageProgressValue ?? 0;
        set
        {
            outgameDebugCommand?.SetDebugStageProgressValue(value);
        }
    }

    [Category(CategoryProgress)]
    public void ApplyDebugProgress()
    {
        // Both Apply buttons call the same command method. They differ only in the bool, which is
        // false here and true in ApplyDebugProgressWindaClear.
        outgameDebugCommand?.ApplyDebugProgress(false);
    }

    [Category(CategoryProgress)]
    public void ApplyDebugProgressWindaClear()
    {
        outgameDebugCommand?.ApplyDebugProgress(true);
    }

    //　Coin

    [Category(CategoryCoin)]
    [NumberRange(0, 99999999)] [Increment(500)]
    public int SushiCoin
    {
        // Steps of 500 up to 99999999, forwarded through SetSushiCoinAmount.
        get => outgameDebugCommand?.SushiCoinAmount ?? 0;

        set
        {
            outgameDebugCommand?.SetSushiCoinAmount(value);
        }
    }

    // Unlock Ability

    [Category(CategoryUnlockAbility)]
    public ItemID UnlockAbilityItem
    {
        // Reports ItemID.None while the out-of-game command object is missing.
        get => outgameDebugCommand?.UnlockAbilityItem ?? ItemID.None;
        
        set
        {
            // An explicit check is needed because a null-conditional operator cannot be the target
            // of an assignment. Without a command object, the value is dropped.
            if (outgameDebugCommand != null)
            {
                // The enum is cast to int, clamped and cast back, so out-of-range choices snap to
                // the nearest end. For example, 19999 becomes 20000 and 25000 becomes 23004.
                int valueInt = Mathf.Clamp((int)value, 20000, 23004);
                outgameDebugCommand.UnlockAbilityItem = (ItemID) valueInt;
            }
        }
    }
    
    [Category(CategoryUnlockAbility)]
    public void UnlockSelectedAbility()
    {
        outgameDebugCommand?.UnlockSelectedAbility();
    }

    [Category(CategoryUnlockAbility)]
    public void UnlockAllAbilities()
    {
        outgameDebugCommand?.UnlockAllAbilityItems();
    }

    // Unlock Equipment

    [Category(CategoryUnlockEquipment)]
    public ItemID UnlockEquipmentItem
    {
        get => outgameDebugCommand?.UnlockEquipmentItem ?? ItemID.None;
        
        set
        {
            if (outgameDebugCommand != null)
            {
                // Same clamp pattern, bounded to 30000..31005. For example, 31006 is stored as
                // 31005.
                int valueInt = Mathf.Clamp((int)value, 30000, 31005);
                outgameDebugCommand.UnlockEquipmentItem = (ItemID) valueInt;
            }
        }
    }
    
    [Category(CategoryUnlockEquipment)]
    public void UnlockSelectedEquipment()
    {
        outgameDebugCommand?.UnlockSelectedEquipment();
    }

    [Category(CategoryUnlockEquipment)]
    public void UnlockAllEquipments()
    {
        outgameDebugCommand?.UnlockAllEquipmentItems();
    }

    // Unlock Treasure

    [Category(CategoryUnlockTreasure)]
    public ItemID UnlockTreasureItem
    {
        get => outgameDebugCommand?.UnlockTreasureItem ?? ItemID.None;
        
        set
        {
            if (outgameDebugCommand != null)
            {
                // Bounded to 40000..40093. A value of ItemID.None that is cast below 40000 becomes
                // 40000.
                int valueInt = Mathf.Clamp((int)value, 40000, 40093);
                outgameDebugCommand.UnlockTreasureItem = (ItemID) valueInt;
            }
        }
    }
    
    [Category(CategoryUnlockTreasure)]
    public void UnlockSelectedTreasure()
    {
        outgameDebugCommand?.UnlockSelectetTreasure();
    }

    [Category(CategoryUnlockTreasure)]
    public void UnlockAllTreasures()
    {
        outgameDebugCommand?.UnlockAllTreasureItems();
    }

    // Unlock Picture

    [Category(CategoryUnlockPicture)]
    public ItemID UnlockPictureItem
    {
        get => outgameDebugCommand?.UnlockPictureItem ?? ItemID.None;
        
        set
        {
            if (outgameDebugCommand != null)
            {
                // Bounded to 50000..50014 before it is stored in UnlockPictureItem.
                int valueInt = Mathf.Clamp((int)value, 50000, 50014);
                outgameDebugCommand.UnlockPictureItem = (ItemID) valueInt;
            }
        }
    }
    
    [Category(CategoryUnlockPicture)]
    public void UnlockSelectedPicture()
    {
        outgameDebugCommand?.UnlockSelectedPicture();
    }

    [Category(CategoryUnlockPicture)]
    public void UnlockAllPictures()
    {
        outgameDebugCommand?.UnlockAllPictureItems();
    }

    // Unlock Sound

    [Category(CategoryUnlockSound)]
    public ItemID UnlockSoundItem
    {
        get => outgameDebugCommand?.UnlockSoundItem ?? ItemID.None;
        
        set
        {
            if (outgameDebugCommand != null)
            {
                // Bounded to 60000..60014 before it is stored in UnlockSoundItem.
                int valueInt = Mathf.Clamp((int)value, 60000, 60014);
                outgameDebugCommand.UnlockSoundItem = (ItemID) valueInt;
            }
        }
    }
    
    [Category(CategoryUnlockSound)]
    public void UnlockSelectedSound()
    {
        outgameDebugCommand?.UnlockSelectedSound();
    }

    [Category(CategoryUnlockSound)]
    public void UnlockAllSounds()
    {
        outgameDebugCommand?.UnlockAllSoundItems();
    }

    // Unlock Movie

    [Category(CategoryUnlockMovie)]
    public ItemID UnlockMovieItem
    {
        get => outgameDebugCommand?.UnlockMovieItem ?? ItemID.None;
        
        set
        {
            if (outgameDebugCommand != null)
            {
                // Bounded to 70000..70006 before it is stored in UnlockMovieItem.
                int valueInt = Mathf.Clamp((int)value, 70000, 70006);
                outgameDebugCommand.UnlockMovieItem = (ItemID) valueInt;
            }
        }
    }
    
    [Category(CategoryUnlockMovie)]
    public void UnlockSelectedMovie()
    {
        outgameDebugCommand?.UnlockSelectedMovie();
    }

    [Category(CategoryUnlockMovie)]
    public void UnlockAllMovies()
    {
        outgameDebugCommand?.UnlockAllMovieItems();
    }
    
    // Unlock Tutorial

    [Category(CategoryUnlockTutorial)]
    public void UnlockAllTutorialTips()
    {
        outgameDebugCommand?.UnlockAllTutorialTips();
    }
    
    [Category(CategoryUnlockTutorial)]
    public void SetAllTutorialTipsLocked()
    {
        outgameDebugCommand?.SetAllTutorialTipsLocked();
    }

    // Unlock All
    [Category(CategoryUnlockAll)]
    public void SetAllItemsLocked()
    {
        // This is the only UnlockAll action, and it calls SetAllItemsLocked on the command object.
        outgameDebugCommand?.SetAllItemsLocked();
    }

    // Enemy

    [Category(CategoryEnemy)]
    public float DamageCurrentEnemiesAmount
    {
        // The stored amount is used only by the DamageCurrentEnemies button. DefeatCurrentEnemies
        // ignores it.
        get => ingameDebugCommand?.EnemyDamageAmount ?? 0;
        set
        {
            ingameDebugCommand?.SetEnemyDamageAmount(value);
        }
    }
    
    [Category(CategoryEnemy)]
    public void DefeatCurrentEnemies()
    {
        // Passes a fixed 999 instead of the configured EnemyDamageAmount.
        ingameDebugCommand?.DamageCurrentEnemies(999);
    }
    
    [Category(CategoryEnemy)]
    public void DamageCurrentEnemies()
    {
        // If ingameDebugCommand is null, the whole call short-circuits, including the argument, so
        // EnemyDamageAmount is never read on a null reference.
        ingameDebugCommand?.DamageCurrentEnemies(ingameDebugCommand.EnemyDamageAmount);
    }

    [Category(CategoryEnemy)]
    public Vector3 EnemyExternalForce
    {
        // default gives a zero vector when no in-game command object is set.
        get => ingameDebugCommand?.EnemyExternalForce ?? default;
        set
        {
            ingameDebugCommand?.SetEnemyExternalForce(value);
        }
    }
    
    [Category(CategoryEnemy)]
    public void AddExternalForceCurrentEnemies()
    {
        // Uses the force last stored through SetEnemyExternalForce. Nothing is passed as an
        // argument here.
        ingameDebugCommand?.AddExternalForceCurrentEnemies();
    }

    // Time

    [Category(CategoryTime)]
    public void Pause()
    {
        // Although it sits in the Time category, this goes to the out-of-game command object.
        outgameDebugCommand?.Pause();
    }
    
    // HiddenTom

    [Category(CategoryHiddenTom)]
    public int HiddenTomUnlockWorldValue
    {
        // Like the progress values, this is only stored here. UnlockHiddenTom and LockHiddenTom
        // are separate buttons.
        get => outgameDebugCommand?.DebugHiddenTomUnlockWorldValue ?? 0;
        set
        {
            outgameDebugCommand?.SetDebugHiddenTomUnlockWorldValue(value);
        }
    }
    
    [Category(CategoryHiddenTom)]
    public void UnlockHiddenTom()
    {
        outgameDebugCommand?.UnlockHiddenTom();
    }
    
    [Category(CategoryHiddenTom)]
    public void LockHiddenTom()
    {
        outgameDebugCommand?.LockHiddenTom();
    }

    // BuildInfo
    [Category(CategoryBuildInformation)]
    public string BuildInfo
    {
        get
        {
            // The build info is loaded lazily on the first read. If Load returns null, the field
            // stays null and the next read tries to load again.
            if(buildInformation == null)
            {
                buildInformation = BuildInformation.Load();
            }

            if (buildInformation != null)
            {
                // The text is rebuilt on every read as date, branch name and revision, separated
                // by spaces.
                buildInfoText = $"{buildInformation.date} {buildInformation.branchName} {buildInformation.revision}";
            }
            else
            {
                buildInfoText = "BuildInformation not find";
            }

            return buildInfoText;
        }
    }

    #endregion

    #region Non-editable Properties

    /// <summary>
    /// SRDebugger-specific change event, raised by OnPropertyChanged with the property name.
    /// </summary>
    public event SROptionsPropertyChanged PropertyChanged;

    /// <summary>
    /// Cache for BuildInfo. It stays null until a Load call succeeds.
    /// </summary>
    BuildInformation buildInformation;
    
    /// <summary>
    /// Set once by OnStartup. Before that runs, Current returns null.
    /// </summary>
    private static SROptions _current;

    #endregion
    
    #region Public Methods

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    // Called by Unity before any scene is loaded
    public static void OnStartup()
    {
        // The instance must exist before registration, because Current is passed as the option
        // container. Until a command object is injected, the registered members do nothing.
        _current = new SROptions();

        // Tell SRDebugger that we can display / change any public properties on SROptions
        SRServiceManager.GetService<InternalOptionsRegistry>().AddOptionContainer(Current);
    }
    #endregion

    /// Notify SRDebugger that a property has been changed by our code
    /// If you don't call this the Options panel won't update properties in real-time
    public void OnPropertyChanged(string propertyName)
    {
        // Raises both the SRDebugger event and the INotifyPropertyChanged event, so listeners of
        // either kind see the same change. Each is checked for null because it has no subscribers
        // until something attaches.
        if (PropertyChanged != null)
        {
            PropertyChanged(this, propertyName);
        }

        if (InterfacePropertyChangedEventHandler != null)
        {
            InterfacePropertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Holds the last text built by BuildInfo. It is overwritten on every read.
    /// </summary>
    string buildInfoText = "";

    public SROptions()
    {
    }

    /// <summary>
    /// Backing delegate for the explicit interface event below. It is separate from the public
    /// PropertyChanged, which has a different delegate type.
    /// </summary>
    event PropertyChangedEventHandler InterfacePropertyChangedEventHandler;

    /// <summary>
    /// Implemented explicitly so that the public PropertyChanged name can keep the SRDebugger
    /// delegate type. Interface subscribers are routed to InterfacePropertyChangedEventHandler.
    /// </summary>
    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
    {
        add { InterfacePropertyChangedEventHandler += value; }
        remove { InterfacePropertyChangedEventHandler -= value; }
    }
}
