/*
 * Plays user-interface sound effects through Master Audio by sound group name; each helper passes
 * one fixed group name to Play.
 */
using DarkTonic.MasterAudio;

namespace Gardador.SBW.Sound
{
    public static class SE
    {
        public static void Play(string groupName)
        {
            // Fire-and-forget: no handle to the playing sound comes back, and groupName must match
            // a group set up in Master Audio.
            MasterAudio.PlaySoundAndForget(groupName);
        }

        public static void DecidedA()
        {
            SE.Play("SE_System_Kettei-On_A_01");
        }

        public static void DecidedB()
        {
            SE.Play("SE_System_Kettei-On_B_01");
        }

        public static void CancelA()
        {
            SE.Play("SE_System_Cancel-On_A_01");
        }

        public static void CancelB()
        {
            SE.Play("SE_System_Cancel-On_B_01");
        }

        public static void CursorA()
        {
            SE.Play("SE_System_Cursor-On_A_01");
        }

        public static void CursorB()
        {
            SE.Play("SE_System_Cursor-On_B_01");
        }

        public static void NormaClearA()
        {
            SE.Play("SE_System_Norma_Clear_A_01");
        }
    }
}
