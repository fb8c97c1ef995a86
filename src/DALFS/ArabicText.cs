/*
 * Cleans hadith text through string extension methods. One keeps only characters in the
 * Arabic-letter code range plus collapsed whitespace, one strips numeric markup codes and marker
 * characters, and one deletes the Tashkeel code range. Two more extract the section after a "/20"
 * or "/27" marker and pass it through the markup stripper.
 */
using System.Text.RegularExpressions;

namespace DALFS
{
    public static class ArabicText
    {
        /// <summary>
        /// Inclusive UTF-16 code bounds: RemoveAll_ExceptArabicChars keeps the letter range, and
        /// RemoveTshkeel deletes the 8 codes of the Tashkeel range.
        /// </summary>
        private const int _ArabicLettersStartIndex = 1569;
        private const int _ArabicLettersEndIndex = 1610;
        private const int _TashkeelStartIndex = 1611;
        private const int _TashkeelEndIndex = 1618;

        /// <summary>
        /// Removes all Text except Arabic Letters and Tashkeel from a hadith Text
        /// </summary>
        /// <param name="InputText"></param>
        /// <returns></returns>
        public static string RemoveAll_ExceptArabicChars(this string InputText)
        {
            // Seeded with a space so the look-back at sb[sb.Length - 1] always has a character and
            // leading whitespace is dropped; Trim removes the seed at the end.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(" ");
            foreach (var ch in InputText)
            {
                int aChar = ch;
                // Codes in the Tashkeel range fail this test, so they are dropped along with
                // everything outside the letter range except tab, line feed, carriage return and
                // space.
                if ((aChar >= _ArabicLettersStartIndex && aChar <= _ArabicLettersEndIndex) || aChar == 9 || aChar == 10 || aChar == 13 || aChar == 32)
                {
                    if (aChar == 9 || aChar == 10 || aChar == 13 || aChar == 32)
                    {
                        // Whitespace is kept only after a character that is not a space; a tab is
                        // not a space, so "a\t\tb" keeps both tabs.
                        if (sb[sb.Length - 1] != ' ')
                            sb.Append(ch);
                    }
                    else
                        sb.Append(ch);                    
                }
            }
            sb.Replace("  ", " ");
            sb.Replace("  ", " ");
            return sb.ToString().Trim();
        }
        
        /// <summary>
        /// Removes Tarmez from a hadith Text
        /// </summary>
        /// <param name="InputText"></param>
        /// <returns></returns>
        public static string RemoveTarmeez_LeaveTashkeel(this string InputText)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(InputText);
            // Every occurrence of each matched text is replaced with the placeholder "MM". The
            // later patterns start with M, so they can also consume a placeholder and the digits
            // after it.
            Regex reg = new Regex(@"\$\d+ ");
            MatchCollection mc = reg.Matches(sb.ToString());
            foreach (Match m in mc)
            {
                sb.Replace(m.Value, "MM");
            }

            reg = new Regex(@"/(\d)+\D\s*");
            mc = reg.Matches(sb.ToString());
            foreach (Match m in mc)
            {
                sb.Replace(m.Value, "MM");
            }

            // The colon and dash forms run before the bare "M\s*\d+ " form, which would otherwise
            // take only "M12 " from "M12 : 5 " and leave ": 5 ".
            reg = new Regex(@"M\d+\s*:\s*\d+ ");
            mc = reg.Matches(sb.ToString());
            foreach (Match m in mc)
            {
                sb.Replace(m.Value, "MM");
            }

            reg = new Regex(@"M\d+\s*-\s*\d+ ");
            mc = reg.Matches(sb.ToString());
            foreach (Match m in mc)
            {
                sb.Replace(m.Value, "MM");
            }

            reg = new Regex(@"M\s*\d+ ");
            mc = reg.Matches(sb.ToString());
            foreach (Match m in mc)
            {
                sb.Replace(m.Value, "MM");
            }

            reg = new Regex(@"L\d+ ");
            mc = reg.Matches(sb.ToString());
            foreach (Match m in mc)
            {
                sb.Replace(m.Value, "MM");
            }

            // Placeholders go first, then every remaining "*", "E" and "M" is deleted wherever it
            // stands.
            sb.Replace("MM", "");
            sb.Replace("*", "");
            sb.Replace("E", "");
            sb.Replace("M", "");
            return sb.ToString().Trim();
        }

        /// <summary>
        /// Removes Tashkeel from a hadith Text
        /// </summary>
        /// <param name="InputText"></param>
        /// <returns></returns>
        public static string RemoveTshkeel(this string InputText)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(InputText);
            for (int i = _TashkeelStartIndex; i <= _TashkeelEndIndex; i++)
            {
                sb.Replace(((char)i).ToString(), "");
            }

            return sb.ToString().Trim();
        }

        public static string GetTaraf(this string HadithText)
        {
            // Lazy match from just after the first "/20" up to the next "/27", with both markers
            // excluded; with no match, Value is empty, so an empty string results.
            Regex reg=new Regex(@"(?<=/20).*?(?=/27)");
            Match m = reg.Match(HadithText.ToString());
            return m.Value.RemoveTarmeez_LeaveTashkeel();
        }

        public static string GetMatn(this string HadithText)
        {
            Regex reg = new Regex(@"(?<=/27).*?(?=/27)");
            Match m = reg.Match(HadithText.ToString());
            return m.Value.RemoveTarmeez_LeaveTashkeel();
        }

    }
}
