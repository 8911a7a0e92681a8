/*
 * Per-clip behaviour that shows a localized line through the LocalizeString bound to its track. On
 * play it clears the text, applies the start colour and refreshes the string with entryKey. It
 * then optionally prefixes a speaker sprite tag and plays a MasterAudio sound named by the same
 * key. Each frame it fades the text colour from start to end across the clip. When it is paused it
 * blanks the string and applies the end colour.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;
using TMPro;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
    [System.Serializable]
    public class LocalizeTextBehaviour : PlayableBehaviour
    {
        [SerializeField]
        DemoSceneSpeakerMasterData speakerMasterData;

        [SerializeField]
        string entryKey;

        /// <summary>
        /// These indices are serialized but hidden, and they change only through
        /// SetSpeakerSelectIndex and SetSpriteTableIndex.
        /// </summary>
        [SerializeField, HideInInspector]
        int speakerSelectIndex = 0;

        [SerializeField, HideInInspector]
        int spriteTableIndex = 0;

        [SerializeField]
        Color startFontColor = Color.white;

        [SerializeField]
        Color endFontColor = Color.white;

        [SerializeField]
        bool isPlayVoice = true;

        /// <summary>
        /// Becomes true on the first play, and OnBehaviourPause does nothing until then.
        /// </summary>
        bool isEnterClip = false;

        public int SpeakerSelectIndex { get{ return speakerSelectIndex; } }

        public int SpriteTableIndex { get{ return spriteTableIndex; } }

        public string EntryKey { get{ return entryKey; } }

        public Color StartFontColor { get{ return startFontColor; } }

        public Color EndFontColor { get{ return endFontColor; } }

        public IDemoSceneSpeakerMasterData SpeakerMasterData { get{ return speakerMasterData; } }

        public void SetSpeakerSelectIndex(int index)
        {
            speakerSelectIndex = index;
        }

        public void SetSpriteTableIndex(int index)
        {
            spriteTableIndex = index;
        }

        /// <summary>
        /// Returns null when no master data is assigned; otherwise SpeakerSelectIndex must be a
        /// valid index into DataList.
        /// </summary>
        public TMP_SpriteAsset SpeakerSpriteAsset()
        {
            if(speakerMasterData == null){
                return null;
            }

            return speakerMasterData.DataList[SpeakerSelectIndex].SpeakerSpriteAsset;
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            var localizeString = info.output.GetUserData() as LocalizeString;

            // Play and ProcessFrame both expect the bound object to carry a LocalizeString and a
            // TMP_Text.
            var text = localizeString.gameObject.GetComponent<TMP_Text>();

            text.SetText(string.Empty);

            text.color = startFontColor;
            localizeString.RefreshString(entryKey);

            var speakerSpriteAsset = SpeakerSpriteAsset();

            if(speakerSpriteAsset != null){
                text.spriteAsset = speakerSpriteAsset;

                // With index 3 this builds "<sprite=3>", which is inserted before the text just
                // produced by RefreshString.
                var speakerMark = string.Format("<sprite={0}>", SpriteTableIndex);
                text.SetText(text.text.Insert(0, speakerMark));
            }

            if(isPlayVoice){
                // entryKey serves both as the localization key and as the MasterAudio sound group
                // name.
                MasterAudio.PlaySoundAndForget(entryKey);
            }

            if(isEnterClip == false){
                isEnterClip = true;
            }
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            // Acts only after the clip has been entered and only when the playable's state is
            // actually Paused.
            if(isEnterClip == false || playable.GetPlayState() != PlayState.Paused){
                return;
            }

            isEnterClip = true;

            var localizeString = info.output.GetUserData() as LocalizeString;

            if(localizeString == null || localizeString.gameObject == null){
                return;
            }

            var text = localizeString.gameObject.GetComponent<TMP_Text>();
            text.SetText(string.Empty);

            text.color = endFontColor;
            localizeString.RefreshString(string.Empty);
        }

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            var localizeString = info.output.GetUserData() as LocalizeString;

            var text = localizeString.gameObject.GetComponent<TMP_Text>();

            var clipDuration = playable.GetDuration();
            // Clip progress: at time 1 in a 4 second clip, offset 0.25 gives a colour a quarter of
            // the way from start to end. Color.Lerp clamps, so values past 1 hold the end colour.
            var offset       = (float)(playable.GetTime() / clipDuration);

            var font = Color.Lerp(startFontColor, endFontColor, offset);
            text.color = font;
        }
    }
}
