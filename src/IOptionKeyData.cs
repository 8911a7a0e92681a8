/*
 * Collects the string keys that the option menus use to find their views, page containers and
 * confirmation dialog messages. View keys cover the option root, its entry points from the title,
 * in-game and stage select map, the main menu, and each sub-menu. Page container keys cover those
 * same entry points plus the menu settings page. Message keys cover the confirmation dialogs for
 * text language, voice language, both languages at once and display settings. The collection
 * select menu key also lives here.
 */
namespace Gardador.SBW
{
    /// <summary>
    /// Every member is a getter, so this interface only reads keys; where the strings come from is
    /// left to the implementation.
    /// </summary>
    public interface IOptionKeyData
    {
        /// <summary>オプションのビューキー</summary>
        string OptionViewKey { get; }
        
        /// <summary>タイトルのオプション</summary>
        string TopOptionViewKey { get; }
        
        /// <summary>インゲームのオプション</summary>
        string InGameOptionViewKey { get; }

        /// <summary>マップ画面でのオプション</summary>
        string StageSelectMapOptionViewKey { get; }
        
        /// <summary>メインメニュー全般のUIキー</summary>
        string OptionMainMenuViewKey { get; }
        
        /// <summary>サウンドカテゴリ</summary>
        string SoundOptionMenuViewKey { get; }
        
        /// <summary>キー割り当て</summary>
        string KeyRebindOptionMenuViewKey { get; }
        
        /// <summary>言語設定</summary>
        string LanguageOptionMenuViewKey { get; }

        /// <summary>遊び方ヒント</summary>
        string TipsMenuViewKey { get; }
        
        /// <summary>オプション設定</summary>
        string SettingMenuViewKey { get; }
        
        /// <summary>コントローラー設定</summary>
        string ControllerOptionMenuViewKey { get; }
        
        /// <summary>ライセンス設定</summary>
        string LicenseOptionMenuViewKey { get; }
        
        /// <summary>オプションのページキー</summary>
        string TopOptionPageContainerKey { get; }
        
        /// <summary>マップ画面のオプション</summary>
        string StageSelectMapOptionPageContainerKey { get; }
        
        /// <summary>ゲーム中のオプション</summary>
        string InGameOptionPageContainerKey { get; }
        
        /// <summary>メニュー設定のページ</summary>
        string OptionPageContainerKey { get; }
        
        /// <summary>言語設定の変更の確認ダイアログ</summary>
        string TextLanguageDialogMessageKey { get; }
        
        /// <summary>音声の言語設定確認ダイアログ</summary>
        string VoiceLanguageDialogMessageKey { get; }

        /// <summary>画面設定変更の確認ダイアログ</summary>
        string DisplayOptionDialogMessageKey { get; }
        
        /// <summary>言語設定双方を変更時のダイアログメッセージ</summary>
        string TextAndVoiceLanguageDialogMessageKey { get; }

        /// <summary>図鑑のビューキー</summary>
        string CollectionSelectMenuKey { get; }
    }
}
