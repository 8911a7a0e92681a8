/*
 * Writes an int's decimal digits into a caller-supplied char array without building strings,
 * either zero-padded to a minimum width or grouped in threes with commas. Each method counts the
 * digits, fills them from the last slot backwards, and returns the number of chars written.
 */
using System;

namespace Gardador
{
    public static class NumberToCharArrayExtentions
    {
        public static int ToCharsNonAlloc(this int self, char[] output, int start = 0, int zeroPadingDigit = 1)
        {
            //<summary>
            //指定桁数まで0で埋める。
            //(0埋めしない場合はzeroPadingDigit = 1にセット)
            //</summary>
            var cursor = start;
            // For 42, Log10 gives 1.62, which truncates to 1, plus 1 gives 2 digits; zero takes
            // the other branch and counts as one digit.
            var selfDigits = (self > 0) ? (int)Math.Log10(self) + 1 : 1; //桁数（小数点は切り捨て)
            var zeroCode = '0'; //0のunicode(0x30)
            var emptyDigitsCount = zeroPadingDigit - selfDigits;
            if (emptyDigitsCount > 0)
            {
                for (var i = 0; i < emptyDigitsCount; i++)
                {
                    output[cursor + i] = zeroCode;
                }
            }
            else
            {
                emptyDigitsCount = 0;
            }
            cursor += emptyDigitsCount;

            // Example: 42 with padding 5 writes '000' at start to start+2, then '2' at start+4 and
            // '4' at start+3, and returns 5.
            for (int i = selfDigits - 1; i >= 0; i--) //NonAllocがついたメソッドは前詰め。cursorも同じく。
            {
                var digitValue = self % 10;
                output[cursor + i] = (char)(digitValue + zeroCode);
                self /= 10;
            }
            return emptyDigitsCount + selfDigits;
        }

        public static int ToCharsCommaSeparatedNonAlloc(this int self, char[] output, int start = 0)
        {
            //<summary>
            //3桁区切りで数字を文字配列に変換
            //</summary>
            var counter = 0;
            var selfDigits = (self > 0) ? (int)Math.Log10(self) + 1 : 1; //桁数（小数点は切り捨て)
            var zeroCode = '0'; //0のunicode(0x30)
            // Every full group of three after the leading digit adds one comma: 1234567 has 7
            // digits and 6/3 gives 2 commas, so 9 chars are written right to left as 1,234,567.
            var commaSeparatedArraySize = selfDigits + (selfDigits - 1) / 3; //カンマ付きで何文字になるか
            var cursor = commaSeparatedArraySize - 1 + start;

            for (int i = 0; i < selfDigits; i++)
            {
                var digitValue = self % 10;
                self /= 10;
                output[cursor] = (char)(digitValue + zeroCode);
                cursor--;
                counter++;
                if (counter >= 3 && i != selfDigits - 1) //digit表現の最後でないかつcounterが3回に達したとき、カンマを代入する
                {
                    output[cursor] = ',';
                    cursor--;
                    counter = 0;
                }
            }
            return commaSeparatedArraySize;
        }
    }
}
