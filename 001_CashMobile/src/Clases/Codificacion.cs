/*
 * Turns an encoded string back into plain text in two stages. First, PasaABin expands each
 * uppercase hexadecimal digit into its four bits. Then Descodificar reads that bit string as runs
 * of ones, each ended by a zero, and maps each run length to one character. Descodifica chains the
 * two steps, and no state is kept between calls, so one instance can be reused freely. Characters
 * outside 0-9 and A-F contribute no bits, and run lengths with no matching case contribute no
 * character.
 */
using System;

namespace CashMobile.Clases
{
    public class Codificacion
    {
        public Codificacion()
        {
        }

        #region DESCODIFICAR
        /// <summary>
        /// Null input throws when PasaABin reads its Length. An empty input yields an empty string,
        /// because Descodificar always drops exactly one trailing character, as traced there.
        /// </summary>
        public string Descodifica(string strCode)
        {
            string _Desco = Descodificar(PasaABin(strCode));

            return _Desco;
        }

        /// <summary>
        /// Builds the bit string from one fixed four-character group per recognised digit, so the
        /// output is four times as long as the count of those digits. For example, "9C" gives
        /// "1001" then "1100", which is "10011100".
        /// </summary>
        private string PasaABin(string strIn)
        {
            string strBin = "";

            String _strIn = strIn;
            // Each += creates a new string, so the cost grows quadratically with very long inputs.
            for (int j = 0; j < _strIn.Length; j++)
            {
                Char _Si = _strIn[j];
                // The switch has no default and matching is case-sensitive, so lowercase letters
                // and any other characters are silently dropped: "9c" gives only "1001".
                switch (_Si.ToString())
                {
                    case "0":
                        strBin += "0000";
                        break;
                    case "1":
                        strBin += "0001";
                        break;
                    case "2":
                        strBin += "0010";
                        break;
                    case "3":
                        strBin += "0011";
                        break;
                    case "4":
                        strBin += "0100";
                        break;
                    case "5":
                        strBin += "0101";
                        break;
                    case "6":
                        strBin += "0110";
                        break;
                    case "7":
                        strBin += "0111";
                        break;
                    case "8":
                        strBin += "1000";
                        break;
                    case "9":
                        strBin += "1001";
                        break;
                    case "A":
                        strBin += "1010";
                        break;
                    case "B":
                        strBin += "1011";
                        break;
                    case "C":
                        strBin += "1100";
                        break;
                    case "D":
                        strBin += "1101";
                        break;
                    case "E":
                        strBin += "1110";
                        break;
                    case "F":
                        strBin += "1111";
                        break;

                }
            }
            return strBin;
        }

        /// <summary>
        /// Treats each zero as the end of a code word made of the ones before it. A code word is
        /// identified only by how many ones precede its zero, starting from zero ones.
        /// </summary>
        private string Descodificar(string strIn)
        {
            string Result = "";
            // TrimEnd('1') discards ones after the last zero, since no zero closes them. The
            // trimmed string is then either empty or ends in '0', so Split always leaves an empty
            // last element. For example, "110" splits into "11" and "", while "111" trims to ""
            // and splits into a single "". Consecutive zeros also produce empty elements in the
            // middle.
            string[] arrCode = strIn.TrimEnd('1').Split('0');
            for (int d = 0; d < arrCode.Length; d++)
            {
                // Appending "0" restores the separator that Split removed, so an empty element
                // becomes the key "0". A run whose length has no case adds nothing, and the loop
                // moves on.
                switch (arrCode[d].ToString() + "0")
                {
                    // The order of the cases carries no meaning, since each key differs only in
                    // its count of ones. Adding a symbol means adding a key with an unused count.
                    case "11111111111111111111111110":
                        Result += "0";
                        break;
                    case "111111111111111111111111111111111110":
                        Result += "1";
                        break;
                    case "111111111111111110":
                        Result += "2";
                        break;
                    case "1111111111111111111111111111111111111110":
                        Result += "3";
                        break;
                    case "11111111111111111111111111111111111111111111111111111110":
                        Result += "4";
                        break;
                    case "111111111111111111111111111111111111111111111111111110":
                        Result += "5";
                        break;
                    case "111111110":
                        Result += "6";
                        break;
                    case "1111111111110":
                        Result += "7";
                        break;
                    case "1111111111111111111111111111110":
                        Result += "8";
                        break;
                    case "11111111111111111111111111111111111111111111111111111111110":
                        Result += "9";
                        break;
                    case "1111111111111111111111111111111110":
                        Result += "A";
                        break;
                    case "11111111111111111110":
                        Result += "B";
                        break;
                    case "1110":
                        Result += "C";
                        break;
                    case "1111111110":
                        Result += "D";
                        break;
                    case "1111111111111111111111111111111111110":
                        Result += "E";
                        break;
                    case "111111111111111111111110":
                        Result += "F";
                        break;
                    case "11111111111111111111111111110":
                        Result += "G";
                        break;
                    case "111111111111111111110":
                        Result += "H";
                        break;
                    case "1111111111111111111111111111111111111111110":
                        Result += "I";
                        break;
                    case "111111111111111111111111111110":
                        Result += "J";
                        break;
                    case "11110":
                        Result += "K";
                        break;
                    case "11111111111111111111111111111111111111111111111111111111111110":
                        Result += "L";
                        break;
                    case "111111111111111111111111111111110":
                        Result += "M";
                        break;
                    case "110":
                        Result += "N";
                        break;
                    case "11111111111111111111110":
                        Result += "O";
                        break;
                    case "11111111110":
                        Result += "P";
                        break;
                    case "111111111111111111111111111111111111111111111111110":
                        Result += "Q";
                        break;
                    case "11111111111111111111111111111111111111111111110":
                        Result += "R";
                        break;
                    case "1111111111111110":
                        Result += "S";
                        break;
                    case "111111111111110":
                        Result += "T";
                        break;
                    case "1111111111111111111111111111111111111111111111110":
                        Result += "U";
                        break;
                    case "11111111111111111111111111111111111110":
                        Result += "V";
                        break;
                    case "11111111111111111111111111111111111111111111111110":
                        Result += "W";
                        break;
                    case "111111111110":
                        Result += "X";
                        break;
                    case "11111111111111110":
                        Result += "Y";
                        break;
                    case "11111111111111111111111111111111111111111110":
                        Result += "Z";
                        break;
                    case "111111111111111111111111111111111111111111111110":
                        Result += "a";
                        break;
                    case "1111111111111111110":
                        Result += "b";
                        break;
                    case "11111110":
                        Result += "c";
                        break;
                    case "1111111111111111111111111111111111111111111111111110":
                        Result += "d";
                        break;
                    case "11111111111111111111111111111111110":
                        Result += "e";
                        break;
                    case "1111111111111111111111110":
                        Result += "f";
                        break;
                    case "111111111111111111111111111111111111111111111111111111111110":
                        Result += "g";
                        break;
                    case "1111111111111111111111111111111111111111111111111111111111110":
                        Result += "h";
                        break;
                    case "111111111111111111111111111111111111111111110":
                        Result += "i";
                        break;
                    case "11111111111111111111111111111110":
                        Result += "j";
                        break;
                    case "11111111111111111111111111111111111111111111111111110":
                        Result += "k";
                        break;
                    case "111111111111111111111111111111111111111110":
                        Result += "l";
                        break;
                    case "111111111111111111111111110":
                        Result += "m";
                        break;
                    case "1111110":
                        Result += "n";
                        break;
                    case "1111111111111111111111111111111111111111111110":
                        Result += "o";
                        break;
                    case "1111111111111111111111111111111111111111111111111111111110":
                        Result += "p";
                        break;
                    case "1111111111111111111111111111111111111111111111111111110":
                        Result += "q";
                        break;
                    case "11111111111111111111111111111111111111110":
                        Result += "r";
                        break;
                    case "1111111111111111111111111110":
                        Result += "s";
                        break;
                    case "10":
                        Result += "t";
                        break;
                    case "111111111111111111111111111111111111111111111111111111110":
                        Result += "u";
                        break;
                    case "1111111111111111111110":
                        Result += "v";
                        break;
                    case "0":
                        Result += "w";
                        break;
                    case "11111111111110":
                        Result += "x";
                        break;
                    case "111110":
                        Result += "y";
                        break;
                    case "111111111111111111111111111111111111110":
                        Result += "z";
                        break;
                }
            }

            // The empty last element from the split always matches the "0" case, so Result always
            // ends with one character that no real code word produced, and this removes exactly
            // that one. Because that element is always present, Length - 1 is never negative.
            // Trace "F": it becomes "1111", which trims to "". The split gives one empty element,
            // so one character is added and then removed, and the method returns "".
            return Result.Substring(0, Result.Length - 1);
        }
        #endregion

    }
}
