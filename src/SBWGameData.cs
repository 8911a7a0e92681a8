namespace Gardador.SBW
{
    ////////////////
    //------------
    // Game Play
    //------------
    public enum PlayerCharacterType
    {
        /// <summary>
        /// Members carry no explicit values, so each name's number is its position; inserting or
        /// reordering entries shifts every value after it in serialized data.
        /// </summary>
        Nick, // 主人公
        Tom, // パートナーキャラ
        Jack, // 対戦相手キャラ
        Dom, // 悪役
        Winda
    }

    /// <summary>
    /// Values follow declaration order, so new buttons belong at the end to keep stored or
    /// inspector-assigned values stable.
    /// </summary>
    public enum TitleMenuButtonType
    {
        NewGame, // ニューゲーム
        Continue, // コンティニュー
        Collection, // コレクション
        FileSelect, // ファイルセレクト
        Option, // オプション
        Dlc, // Dlc
        StartGame, // START GAME
        ExitGame, // EXIT GAME
    }

    public enum StageMapPortalColorType
    {
        Locked,
        Unlocked,
        StayPlayer,
    }

    public enum StageMapLineColorType
    {
        Default,
        Passed,
        StayPlayer,
    }

    /// <summary>
    /// Values are implicit and start at zero, so reordering states changes what any serialized or
    /// compared integer means.
    /// </summary>
    public enum StageSelectMapState
    {
        Standby,
        ShowPlayers,
        PanelOpen,
        Playing,
        StageStart,
        StatusMenu,
        WorldMapMenu,
    }

    /// <summary>
    /// WindaClear comes after Clear, so any ordered comparison on this enum treats it as the higher
    /// value.
    /// </summary>
    public enum StageSelectPanelType
    {
        Lock,
        Unlock,
        Clear,
        WindaClear,
    }

    public enum StatusTopButtonType
    {
        Costume,
        Ability,
    }

    // ステータスの種類
    public enum StatusType
    {
        Life, // ライフ
        Power, // パワー
        Shot, // ショット
        Speed, // スピード
    }


    /// <summary>
    /// Unknown is zero, so a default-initialized field reads as Unknown rather than as a real
    /// category.
    /// </summary>
    public enum ItemType
    {
        Unknown,

        FieldItem, // フィールドにドロップするアイテム
        Equipment, // 装備品
        Ability, // アビリティ

        // アルバム用
        Treasure, // トレジャー
        Picture, // 絵
        Sound, // 音
        Movie, // ムービー
    }
    /// <summary>
    /// Each block starts at its own round base (100, 1000, 10000, 20000, 30000, 31000, 40000,
    /// 50000, 60000, 70000), so the numeric range shows which kind of item an ID is.
    /// </summary>
    public enum ItemID : int
    {
        /// <summary>
        /// None is zero, so an unset ItemID field equals None.
        /// </summary>
        None = 0,

        ////////////////
        //--------------
        // FieldItem
        //--------------

        // 固定向け
        PowerUp_MoveSpeed = 100, // 移動速度アップ
        PowerUp_ShotPower = 101, // ショットパワーアップ
        PowerUp_ShotRange = 102, // ショット範囲アップ
        Heal = 110, // HP回復


        // ドロップ
        Key_PortalKey_Circle = 201,
        Key_PortalKey_Diamond = 202,
        Key_PortalKey_Square = 203,
        Key_SealingStone = 210,


        // 寿司
        Score_KAPPAMAKI = 1000, // カッパ巻き
        Score_TEKKAMAKI = 1001, // 鉄火巻
        Score_TAMAGO = 1002, // 玉子
        Score_IKA = 1003, // イカ
        Score_TAKO = 1004, // タコ
        Score_SALMON = 1005, // サーモン
        Score_EBI = 1006, // エビ
        Score_MAGURO = 1007, // マグロ
        Score_IKURA = 1008, // イクラ
        Score_UNI = 1009, // ウニ

        // スコアアイテム
        Score_GreenTea = 1010, // 緑茶
        Score_Giftbug = 1100, // 害虫


        // 宝箱
        PresentBox_White = 10000,
        PresentBox_Gold = 10001,


        ////////////////
        //--------------
        // Ability
        //--------------


        // 基礎
        Ability_LifeUp_01 = 20000, // ライフアップ01
        /// <summary>
        /// Members without an explicit value take the previous value plus one, so LifeUp_02 is
        /// 20001 and LifeUp_03 is 20002.
        /// </summary>
        Ability_LifeUp_02,
        Ability_LifeUp_03,
        /// <summary>
        /// Ability tiers sit ten apart, leaving room for up to seven more levels per ability before
        /// reaching the next base.
        /// </summary>
        Ability_InvincibleTimeUp_01 = 20010, // 無敵時間アップ01
        Ability_InvincibleTimeUp_02,
        Ability_InvincibleTimeUp_03,
        Ability_KickPowerUp_01 = 20020, // キックパワーアップ01
        Ability_KickPowerUp_02,
        Ability_KickPowerUp_03,
        Ability_IceShotIntervalUp_01 = 20030, // アイスショットの間隔アップ01
        Ability_IceShotIntervalUp_02,
        Ability_IceShotIntervalUp_03,
        Ability_IceShotPowerUp_01 = 20040, // アイスショットパワーアップ01
        Ability_IceShotPowerUp_02,
        Ability_IceShotPowerUp_03,
        Ability_MoveSpeedUp_01 = 20050, // 移動速度アップ01
        Ability_MoveSpeedUp_02,
        Ability_MoveSpeedUp_03,
        Ability_BallRollingUp_01 = 20060, // ボールの転がりアップ01
        Ability_BallRollingUp_02,
        Ability_BallRollingUp_03,
        Ability_BallEnduranceUp_01 = 20070, // ボールの持久力アップ01
        Ability_BallEnduranceUp_02,
        Ability_BallEnduranceUp_03,
        Ability_BallSizeUp_01 = 20080, // ボールの大きさアップ01
        Ability_BallSizeUp_02,
        Ability_BallSizeUp_03,
        Ability_BurstRangeUp_01 = 20090, // 爆発の範囲アップ01
        Ability_BurstRangeUp_02,
        Ability_BurstRangeUp_03,
        Ability_ItemEffectTimeUp_01 = 20100, // アイテム効果時間アップ01
        Ability_ItemEffectTimeUp_02,
        Ability_ItemEffectTimeUp_03,

        // 幸運
        Ability_PrinceOfFortune = 21000, // 幸運の王子
        /// <summary>
        /// Implicit numbering gives 21001 and 21002 here, which is why the next group starts
        /// explicitly at 21003.
        /// </summary>
        Ability_PrinceOfWealth, // 財宝の王子
        Ability_PrinceOfClairvoyant, // 千里眼の王子

        // 魔性
        Ability_PrinceOfSteel = 21003, // 鋼の王子
        Ability_PrinceOfFervor, // 燃える王子
        Ability_PrinceOfGrandRotation, // 大回転の王子
        Ability_PrinceOfGreatExplosion, //大爆発の王子
        Ability_PrinceOfApothecaries, // 薬師の王子

        // 特別
        Ability_PrinceOfPilots = 21008, // 操縦士の王子


        // 呪い
        Ability_CurseOfAchichi = 22000, // あちちの呪い
        Ability_CurseOfMeltingSnowman, // とけとけの呪い
        Ability_CurseOfBrokenHeart, // 傷心の呪い


        // アクション
        Ability_PowerDribble = 23000, // パワードリブル
        Ability_AimKick, // エイムキック
        Ability_ThreeWayShot, // 3Wayショット
        Ability_RollingBurst, // 転がり爆発
        Ability_IceStep, // アイスステップ


        ////////////////
        //--------------
        // Accessory
        //--------------


        // バケツ
        Accessory_UsualBucket = 30000, // あたりまえのバケツ


        // ニット帽
        Accessory_KnitHat_Green = 30010, // グリーンのニット帽
        Accessory_KnitHat_Blue,
        Accessory_KnitHat_Black,


        // オペラハット
        Accessory_OperaHat_Brown = 30020, // ブラウンのオペラハット
        Accessory_OperaHat_Black,
        Accessory_OperaHat_Blue,


        // チキンハット
        Accessory_ChikenHat_Yellow = 30030, // イエロー チキンハット
        Accessory_ChikenHat_White,


        // ヘッドフォン
        Accessory_Headphone_Pink = 30040, // ピンクのヘッドフォン
        Accessory_Headphone_Yellow,
        Accessory_Headphone_Blue,


        // スキーゴーグル
        Accessory_SkiGoggles_Black = 30050, // ブラックのスキーゴーグル
        Accessory_SkiGoggles_Purple,
        Accessory_SkiGoggles_Red,


        // ホッケーマスク
        Accessory_HockeyMask_White = 30060, // ホワイトのホッケーマスク
        Accessory_HockeyMask_Black,


        // キツネのマスク
        Accessory_FoxMask_White = 30070, // ホワイトのキツネマスク
        Accessory_FoxMask_Black,


        // ワイパーゴーグル
        Accessory_WiperGoggles_Black = 30080, // ブラックのワイパーゴーグル
        Accessory_WiperGoggles_Silver,
        Accessory_WiperGoggles_Brown,


        // あたりまえのマフラー
        Accessory_UsualMuffler = 30090, // あたりまえのマフラー


        // ショートスカーフ
        Accessory_ShortSkirf_Red = 30100, // レッドのショートスカーフ
        Accessory_ShortSkirf_Green,
        Accessory_ShortSkirf_Purple,
        Accessory_ShortSkirf_Black,


        // スプリングマフラー
        Accessory_SpringMuffler_Red = 30110, // レッドのスプリングマフラー
        Accessory_SpringMuffler_Green,
        Accessory_SpringMuffler_Purple,
        Accessory_SpringMuffler_Black,


        // スマイルマフラー
        Accessory_SmileMuffler_Yellow = 30120, // イエローのスマイルマフラー
        Accessory_SmileMuffler_Blue,
        Accessory_SmileMuffler_Pink,
        Accessory_SmileMuffler_White,


        // モンスターミトン
        Accessory_MonsterMittens_Orange = 30130, // オレンジのモンスターミトン
        Accessory_MonsterMittens_Green,
        Accessory_MonsterMittens_Purple,
        Accessory_MonsterMittens_Black,


        // アニマルグローブ
        Accessory_AnimalGloves_Orange = 30140, // オレンジのアニマルグローブ
        Accessory_AnimalGloves_Green,
        Accessory_AnimalGloves_Purple,
        Accessory_AnimalGloves_Black,


        // スノーマングローブ
        Accessory_SnowmanGloves_Orange = 30150, // オレンジのスノーマングローブ
        Accessory_SnowmanGloves_Green,
        Accessory_SnowmanGloves_Purple,
        Accessory_SnowmanGloves_Black,


        // 雪ゲタ
        Accessory_RabbitGeta_White = 30160, // ホワイトの雪ゲタ
        Accessory_RabbitGeta_Black,


        // ワークブーツ
        Accessory_WorkBoots_Brown = 30170, // ブラウンのワークブーツ
        Accessory_WorkBoots_Green,
        Accessory_WorkBoots_Pink,
        Accessory_WorkBoots_Black,


        // クラウンブーツ
        Accessory_CrownBoots_Brown = 30180, // ブラウンのクラウンブーツ
        Accessory_CrownBoots_Yellow,
        Accessory_CrownBoots_Peach,
        Accessory_CrownBoots_Black,


        ////////////////
        //--------------
        // Costume
        //--------------


        Costume_Ninja = 31000, // 忍者
        Costume_Fairy, // フェアリー
        Costume_Wizard, // 魔法使い
        Costume_Prince, // 王子
        Costume_Bare, // 裸
        Costume_Winda, // ウィンダと色違い




        ////////////////
        //--------------
        // アルバム
        //--------------


        // トレジャー
        // Figureトレジャー
        Treasure_Nick_Figure = 40000, // ニックのフィギュア
        Treasure_Tom_Figure, // トムのフィギュア
        Treasure_Jack_Figure, // ジャックのフィギュア
        Treasure_Dom_Figure, // ドムのフィギュア
        Treasure_KumaNick_Figure, // クマニックのフィギュア
        Treasure_NinjaNick_Figure, // ニンジャニックのフィギュア
        Treasure_FairyNick_Figure, // フェアリーニックのフィギュア
        Treasure_WizardNick_Figure, // ウィザードニックのフィギュア
        Treasure_PrinceNick_Figure, // プリンスニックのフィギュア
        Treasure_Winda_Figure, // ウィンダのフィギュア
        Treasure_RedDaemon_Figure, // レッドダイモンのフィギュア
        Treasure_DarkDaemon_Figure, // ダークダイモンのフィギュア
        Treasure_YellowDaemon_Figure, // イエローダイモンのフィギュア
        Treasure_WhiteDaemon_Figure, // ホワイトダイモンのフィギュア
        Treasure_BlueBird_Figure, // ブルーバードのフィギュア
        Treasure_GoldBird_Figure, // ゴールドバードのフィギュア
        Treasure_RedNoseDaemon_Figure, // レッドノーズダイモンのフィギュア
        Treasure_BigNoseDaemon_Figure, // ビッグノーズダイモンのフィギュア
        Treasure_NinjaDaemon_Figure, // ニンジャダイモンのフィギュア
        Treasure_MasterDaemon_Figure, // マスターダイモンのフィギュア
        Treasure_FireDaemon_Figure, // ファイヤーダイモンのフィギュア
        Treasure_HellfireDaemon_Figure, // ヘルファイヤーダイモンのフィギュア

        // Word 2
        Treasure_GreatWrestlers_Figure, // グレートレスラーズのフィギュア
        Treasure_GreatWrestlers2_Figure, // グレートレスラーズ2のフィギュア
        Treasure_DeathPenalty_Figure, // デスペナルティのフィギュア
        Treasure_Gaoler_Figure, // 牢屋番のフィギュア
        Treasure_CrazyBird_Figure, // クレイジーバードのフィギュア
        Treasure_DynamiteGamao_Figure, // ダイナマイトガマオのフィギュア
        Treasure_GreenZunze_Figure, // グリーンズンゼのフィギュア
        Treasure_NiseNick_Figure, // ニセニックのフィギュア
        Treasure_AchichiDaio_Figure, // あちちの大王のフィギュア
        Treasure_AyatsuriDamashi_Figure, // あやつりだましⅡ世のフィギュア
        Treasure_Heroes_Figure, // ヒーローズのフィギュア

        // Word 3
        Treasure_Kappamaki_Figure, // カッパ巻きのフィギュア
        Treasure_Tekkamaki_Figure, // 鉄火巻のフィギュア
        Treasure_Tamago_Figure, // 玉子のフィギュア
        Treasure_Ika_Figure, // イカのフィギュア
        Treasure_Tako_Figure, // タコのフィギュア
        Treasure_Salmon_Figure, // サーモンのフィギュア
        Treasure_Ebi_Figure, // エビのフィギュア
        Treasure_Maguro_Figure, // マグロのフィギュア
        Treasure_Ikura_Figure, // イクラのフィギュア
        Treasure_Uni_Figure, // ウニのフィギュア
        Treasure_Sushimori_Figure, // スシモリのフィギュア

        // Word 4
        Treasure_GiftBug_Figure, // ギフトバグのフィギュア
        Treasure_Tea_Figure, // お茶
        Treasure_Key_Figure, // 鍵のフィギュア
        Treasure_SealStone_Figure, // 封印石のフィギュア
        Treasure_SpeedUp_Figure, // スピードアップのフィギュア
        Treasure_PowerUp_Figure, // パワーアップのフィギュア
        Treasure_RangeUp_Figure, // レンジアップのフィギュア
        Treasure_Heal_Figure, // 回復のフィギュア
        Treasure_PresentBoxWhite_Figure, // プレゼントボックスホワイトのフィギュア
        Treasure_PresentBoxGold_Figure, // プレゼントボックスゴールドのフィギュア

        // Word 5
        Treasure_StatueOfHero_Figure, // ヒーローの像のフィギュア
        Treasure_StrangePanel_Figure, // 妙なパネルのフィギュア
        Treasure_ShrineOfHero_Figure, // ヒーローの祠のフィギュア
        Treasure_FloatOre_Figure, // ふわつき鉱石のフィギュア
        Treasure_HouseOfTree_Figure, // 木の家のフィギュア
        Treasure_Woods_Figure, // 林のフィギュア
        Treasure_Manekineko_Figure, // まねきねこのフィギュア
        Treasure_Torii_Figure, // トリイのフィギュア
        Treasure_HoroTree_Figure, // 幽霊の木のフィギュア
        Treasure_LightFlower_Figure, // 光る花のフィギュア
        Treasure_Ruins_Figure, // 遺跡のフィギュア
        Treasure_DecorationOfRuins_Figure, // 遺跡の装飾のフィギュア
        Treasure_Windmill_Figure, // 風車のフィギュア
        Treasure_LightningRod_Figure, // 避雷針のフィギュア
        Treasure_HouseOfWind_Figure, // 風の家のフィギュア
        Treasure_BurntWood_Figure, // 焼けた木のフィギュア
        Treasure_SpikeOfMagma_Figure, // マグマの突起のフィギュア
        Treasure_TracesOfDestruction_Figure, // 破壊の跡のフィギュア

        // Coin Treasure
        Treasure_SushiCoin_Coin, // 寿司のコインのトレジャー
        Treasure_Item_Coin, // アイテムのコインのトレジャー
        Treasure_Nick_Coin, // ニックのコインのトレジャー
        Treasure_SnowBros_Coin, // スノーブラザーズのコインのトレジャー

        // その他 Snowdome
        Treasure_Snowland_Snowdome, // スノーランドのスノードームのトレジャー
        Treasure_GreenPlace_Snowdome, // グリーンプレースのスノードームのトレジャー
        Treasure_Shinto_Snowdome, // 神道のスノードームのトレジャー
        Treasure_BottomSanctuary_Snowdome, // 底の聖所のスノードームのトレジャー
        Treasure_CountryOfWind_Snowdome, // 風の国のスノードームのトレジャー
        Treasure_NeoHottedaKingdom_Snowdome, // ネオホッテダ王国のスノードームのトレジャー

        // その他 Antique
        Treasure_SushiBillboard_Antique, // 寿司の看板のアンティークトレジャー
        Treasure_Circlet_Antique, // サークレットのアンティークトレジャー
        Treasure_SlotMachine_Antique, // スロットマシンのアンティークトレジャー
        Treasure_SnowPanel_Antique, // 雪ポスのアンティークトレジャー
        Treasure_BalloonNick_Antique, // 風船ＮＩＣＫのアンティークトレジャー
        Treasure_SnowBrosBillboard_Antique, // スノーブラザーズの看板のアンティークトレジャー
        Treasure_StrangeMecha_Antique, // 不思議メカのアンティークトレジャー
        Treasure_StrangeBall_Antique, // 不思議ボールのアンティークトレジャー
        Treasure_CuteMecha_Antique, // かわいいメカのアンティークトレジャー
        Treasure_StrangeTower_Antique, // 不思議塔のアンティークトレジャー
        Treasure_HeartOfSun_Antique, // 太陽の心のアンティークトレジャー
        Treasure_Fire_Antique, // 炎_アンティークトレジャー

        ////---------------
        //// Picture
        ////---------------


        // pic 1
        Picture_HeroPortrait = 50000, // ヒーローの肖像の絵
        Picture_NickPortrait, // ニックの肖像の絵
        Picture_AnoterNickPortrait, // もうひとたびニックの肖像の絵
        Picture_TomPortrait, // トムの肖像の絵
        Picture_AnoterTomPortrait, // もうひとたびトムの肖像の絵
        Picture_WindaPortrait, // ウィンダの肖像の絵
        Picture_AnoterWindaPortrait, // もうひとたびウィンダの肖像の絵
        Picture_PreviousHeroPortrait, // 前代ヒーローの肖像の絵
        Picture_PreviousPrincessPortrait, // 前代王女の肖像の絵

        // pic 2
        Picture_SnowlandLandscape, // スノーランドの風景の絵
        Picture_GreenPleceLandscape, // グリーンプレイスの風景の絵
        Picture_ShintoLandscape, // 神道の風景の絵
        Picture_BottomSanctuaryLandscape, // 底の聖域の風景の絵
        Picture_CountryOfWindLandscape, // 風の国の風景の絵
        Picture_NeoHottedaKingdomLandscape, // ネオホッテダ王国の風景の絵	



        ////---------------
        //// Sound
        ////---------------




        // BGM 1-A
        BGM_Tittle_A_01 = 60000, // タイトル_A_01
        BGM_Menu_A_01, // メニュー_A_01
        BGM_Opening_01, // オープニング_01
        BGM_Opening_02, // オープニング_02
        BGM_Opening_03, // オープニング_03
        BGM_Opening_04, // オープニング_04
        BGM_World_A_01, // ワールド_A_01
        BGM_World_A_02, // ワールド_A_02
        BGM_World_A_03, // ワールド_A_03
        BGM_World_A_04, // ワールド_A_04
        BGM_World_A_05, // ワールド_A_05
        BGM_World_A_06, // ワールド_A_06
        BGM_Boss_Battle_01, // ボスバトル_01
        BGM_Boss_Battle_06_01, // ボスバトル_06_01
        BGM_Boss_Battle_06_02, // ボスバトル_06_02
        BGM_World_B_01, // ワールド_B_01
        BGM_World_B_02, // ワールド_B_02
        BGM_World_B_03, // ワールド_B_03
        BGM_World_B_04, // ワールド_B_04
        BGM_World_B_05, // ワールド_B_05
        BGM_World_B_06, // ワールド_B_06



        //---------------
        // Movie
        //---------------


        // Movie
        Movie_Opening = 70000, // オープニング ムービー
        Movie_Chapter2, // 第2章 ムービー
        Movie_Chapter3, // 第3章 ムービー
        Movie_Chapter4, // 第4章 ムービー
        Movie_Chapter5, // 第5章 ムービー
        Movie_Chapter6, // 第6章 ムービー
        Movie_Ending, // エンディング ムービー
    }


    // フィールドに生成されるアイテムのタイプ
    public enum SpawnItemType
    {
        /// <summary>
        /// Direct is zero, so an unset spawn type means the item is placed directly.
        /// </summary>
        Direct, // 何もしないアイテム
        PresentBox, // プレゼントボックスから生成されるアイテム
    }


    public enum MissionContents
    {
        /// <summary>
        /// Starts at 1, so zero is not a valid mission content and a default-initialized field
        /// holds no named member.
        /// </summary>
        DefeatAllEnemy = 1, // 任意のエリアの敵を全滅させる
        DefeatSpecificEnemy, // 指定のエリア、指定の敵を倒す
        SurviveFixedTime, // 指定のエリアで制限時間内の経過
        DestroyObject, // 指定のオブジェクトを全て破壊する
        ReachCheckPoint, // ボールを指定のチェックポイントまで移動する
        GetFixedScore, // 鮨アイテムから得られる累計スコアが指定の値を超えること
        GetFixedCombo, // 指定のミッションでＳ評価を獲得すること
        CollectItems, // 指定のアイテムをボールで指定のエリアから回収する
    }

    // ミッションの種類
    public enum MissionType
    {
        /// <summary>
        /// Starts at 1, so a zero value is not a named mission type.
        /// </summary>
        AreaMission = 1, // エリアミッション
        StageMission, // ステージミッション
    }

    // ミッションの通知の種類
    public enum MissionNotificationType
    {
        Started, // 開始 
        Succeed, // 成功
    }


    /// <summary>
    /// Implicit values from zero, so StandbyFirstSpawn is the default state.
    /// </summary>
    public enum SweepState
    {
        StandbyFirstSpawn, // 待機_初回スポーン
        StandbyComboStart, // 待機_コンボ開始
        OnChallenge, // チャレンジ中
        Succeeded, // 成功
        Failed, // 失敗
    }

    public enum SnowBallMovementState
    {
        /// <summary>
        /// Values are written out explicitly, so these four keep their numbers if entries are
        /// reordered.
        /// </summary>
        FreeMove = 0,
        ForwardBrowOff = 1,
        UpperBrowOff = 2,
        Playable = 3,
    }

    public enum PlayerActions
    {
        Aim,
        Jump,
        IceShot,
        Charge,
        Kick,
        IceStep,
        Dribble,
        DrillKick
    }


    /// <summary>
    /// Serializable has no effect on an enum, since enums already serialize as their underlying
    /// integer.
    /// </summary>
    [System.Serializable]
    public enum TreasureIconType
    {
        Default,
        Big,
    }

    /// <summary>
    /// Each buff is one bit, so several can be active together: MoveSpeedUp plus ShotRangeUp is 1 |
    /// 4 = 5; test with a bitwise AND, not equality.
    /// </summary>
    [System.Flags]
    public enum PlayerBuff
    {
        /// <summary>
        /// None must stay zero so that a value with no bits set reads as no buff.
        /// </summary>
        None = 0,
        MoveSpeedUp = 1 << 0,
        ShotPowerUp = 1 << 1,
        ShotRangeUp = 1 << 2,
        HotSpring = 1 << 3,
        IceFloor = 1 << 4,
    }

    // スライドブロックの移動方向
    [System.Flags]
    public enum SlideBlockDirection
    {
        None = 0,
        Right = 1 << 0,
        Left = 1 << 1,
        Forward = 1 << 2,
        Back = 1 << 3,
    }

    // チュートリアルで行うアクション
    public enum TutorialActionType
    {
        /// <summary>
        /// None is zero, so an unset tutorial action does nothing.
        /// </summary>
        None,
        IceShot,
        Kick,
        Lift,
        UpperKick,
        DrillKick,
        Rolling,
        CreateBall,
    }


    //////////////////////////
    //------------------
    // Option
    //------------------


    public enum OptionType
    {
        Top,
        InGame,
        StageSelectMap, // ステージセレクトマップ
    }

    // SystemSetting項目
    // ボタンが押された時などの通知に使ったり
    public enum OptionButtonType
    {
        Sound, // サウンド
        Controller, // 操作設定
        Language, // 言語
        Tips, // ヒントの表示設定など
        LevelSelect, // レベルセレクト
        Setting, // 戻る
        StageExit, // ステージを抜ける
        BackToTitle, // タイトルへ戻る
        License,    // ライセンス
        Collection, // 思い出図鑑へ飛ぶ
    }

    // Sound項目
    // ボタンが押された時などの通知に使ったり
    public enum SoundOptionButtonType
    {
        BGM, // BGM
        SE, // SE
        Voice, // Voice
    }

    // タイプ
    public enum TipsCategory
    {
        Action,     // アクションに対する豆知識
        System,     // システムに関するもの
        Item,       // アイテムに関するもの
        Gimmick,    // ギミックに関するもの
    }

    /// <summary>
    /// Each member names a distinct way the overlay shader composites onto the image, as its own
    /// summary states.
    /// </summary>
    public enum OverlayMode
    {
        /// <summary>
        /// オーバーレイシェーダを使用しない。
        /// </summary>
        Off,
        /// <summary>
        /// 乗算合成オーバーレイシェーダを使用する。
        /// </summary>
        Multiply,
        /// <summary>
        /// オーバーレイシェーダを使用する。
        /// </summary>
        Overlay,
        /// <summary>
        /// スクリーンオーバーレイシェーダを使用する。
        /// </summary>
        Screen,
    }

    public enum YesNoDialogButtonType
    {
        Yes,    // Yes : はい
        No,     // No : いいえ
    }

    ///////////////////////
    // 操作説明用
    ///////////////////////
    public enum KeyGuideControllerType
    {
        // PS4 とPS5は同じものを使うので、いらいない
        PS5,
    }

    /// <summary>
    /// Implicit numbering from zero means inserting a button shifts every later value.
    /// </summary>
    public enum KeyGuideButtonType
    {
        // ボタン
        NorthButton,
        SouthButton,
        EastButton,
        WestButton,

        // シフトボタン
        L1Button,
        R1Button,

        // タッチパッド
        TouchPanel,


        // スティック
        AnalogL,
        AnalogR,
        WayLR // 左右の矢印
    }
}
